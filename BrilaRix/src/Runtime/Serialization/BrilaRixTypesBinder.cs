/*
 * Maps model types to short string keys for both BinaryFormatter and Newtonsoft.Json, so
 * serialized data names types like "label" instead of full CLR names. Reading looks the key up in
 * KnownTypes; writing searches KnownTypes for an entry whose type has the same simple Name. Types
 * missing from the table resolve to null in both directions, and the assembly name is ignored when
 * reading and set to null when writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BrilaRix.Runtime.Serialization
{
    public class BrilaRixTypesBinder : SerializationBinder
    {
        /// <summary>
        /// Key is the serialized name, value the CLR type; its setter is public, so callers can
        /// replace the whole table.
        /// </summary>
        public IDictionary<string, Type> KnownTypes { get; set; }
    
        public BrilaRixTypesBinder()
        {
            // Keys must stay unique, and so must the simple Name of every mapped type, because
            // BindToName matches by Name alone and SingleOrDefault throws on two matches.
            KnownTypes = new Dictionary<string, Type>()
            {
                {"paragraph", typeof(Model.LabelNs.Paragraph)},
                {"text-part", typeof(Model.LabelNs.TextPart)},
                {"table-item", typeof(Model.LabelNs.TableItem)},
                {"series-holder", typeof(Model.LabelNs.SeriesHolder)},
                {"object-item", typeof(Model.LabelNs.ObjectItem)},
                {"line-item", typeof(Model.LabelNs.LineItem)},
                {"image-item", typeof(Model.LabelNs.ImageItem)},
                {"input-item", typeof(Model.LabelNs.InputItem)},
                {"date-item", typeof(Model.LabelNs.DateItem)},
                {"textbox-item", typeof(Model.LabelNs.TextboxItem)},
                {"circle-textbox-item", typeof(Model.LabelNs.CircleTextboxItem)},
                {"vertical-textbox-item", typeof(Model.LabelNs.VerticalTextboxItem)},
                {"circular-text-item", typeof(Model.LabelNs.CircularTextItem)},
                {"group-reference-item", typeof(Model.LabelNs.ReferenceContentItem)},
                {"floating-text-item", typeof(Model.LabelNs.FloatingTextItem)},
                {"cell-item", typeof(Model.LabelNs.CellItem)},
                {"barcode-item", typeof(Model.LabelNs.BarcodeItem)},
                {"rectangle-item", typeof(Model.LabelNs.RectangleItem)},

                {"group", typeof(Model.DocumentNs.Group)},
                {"range", typeof(Model.DocumentNs.Range)},
                {"series", typeof(Model.DocumentNs.Series)},
                {"series-part", typeof(Model.DocumentNs.SeriesPart)},
                {"table-series", typeof(Model.DocumentNs.TableSeries)},
                {"project", typeof(Model.Project)},
                {"document", typeof(Model.Document)},
                {"format", typeof(Model.Format)},
                {"printer-type", typeof(Model.PrinterType)},
                {"label", typeof(Model.Label)},
                {"page", typeof(Model.Page)},
                {"font", typeof(Model.Font)},
                {"dimensions", typeof(Model.Dimensions)},
                {"decoration", typeof(Model.Decoration)},
                {"layout", typeof(Model.Layout)},
                {"margins", typeof(Model.Margins)},
                {"size", typeof(Model.Size)},
                {"style", typeof(Model.Style)},
                {"border", typeof(Model.LabelNs.Border)},
                {"pen", typeof(Model.LabelNs.Pen)},
                {"twoSidedPreferences", typeof(Model.TwoSidedPreferences)},
                {"table-series-info", typeof(Model.DocumentNs.TableSeriesInfo)},
                {"media-type", typeof(Model.MediaType)},
                 {"update-data-wrapper", typeof(Model.UpdateDataWrapper)},

                {"wizard", typeof(Model.Wizard.Wizard)},
                {"criterion", typeof(Model.Wizard.Criterion)},
                {"choice", typeof(Model.Wizard.Choice)},
                {"set", typeof(Model.Wizard.Set)},
                {"part-number", typeof(Model.Wizard.PartNumber)},
                {"xml-dictionary", typeof(Model.Wizard.XmlDictionary<int,int?>)},

                {"automation-object", typeof(Model.LabelNs.AutomationObject)},

                {"arrow-info",typeof(Model.DocumentNs.ArrowInfo)},
                {"alignment-line",typeof(Model.DocumentNs.AlignmentLine)},

                {"lock-item",typeof(Model.LabelEditor.LockItem)},
                {"edit-lock-mode",typeof(Model.EditLockMode)},
                {"object-selection",typeof(Model.ObjectSelection)},

                {"list-result-wraper",typeof(Model.ListResultWraper)},
                {"date-change",typeof(Model.LabelNs.DateChange)},
            };
        }

        /// <summary>
        /// assemblyName plays no part; only typeName is looked up.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Dictionary keys are unique, so at most one entry matches; an unknown name yields the
            // default KeyValuePair, whose Value is null.
            return KnownTypes.SingleOrDefault(t => t.Key.Equals(typeName)).Value;
        }

        /// <summary>
        /// Both outputs start as null, so a type that is not in the table comes out with null
        /// names.
        /// </summary>
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = null;

            if (serializedType == null)
                throw new Exception("Type for entity == null");
            
            var typeToCheck = serializedType;

           
            // A type in this namespace is replaced by its BaseType, one level only. For example, a
            // proxy whose base is Model.Label is written as "label".
            if (!string.IsNullOrEmpty(typeToCheck.Namespace) && typeToCheck.Namespace.Equals("System.Data.Entity.DynamicProxies"))
            {
                typeToCheck = typeToCheck.BaseType;
            }

            // Comparison uses Type.Name without namespace or generic arguments:
            // XmlDictionary<int,int?> has the Name XmlDictionary`2, so any closed XmlDictionary
            // type is written as "xml-dictionary", yet reading that key always gives the
            // <int,int?> form.
            typeName = KnownTypes.SingleOrDefault(type => type.Value.Name.Equals(typeToCheck.Name)).Key;
        }
    }
}
