/*
 * Reads a wizard definition file from XML and turns it into the application's Wizard objects.
 * Import opens the file and lets XmlSerializer fill the Dalneto* classes declared below. It then
 * walks each wizard, passing every response set to ConvertResponseSet and every criterion to
 * convertCriterion. The converters copy only part of each record: image-type, wizard-type, the
 * format element and part-number names are read but not carried over. No state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using BrilaRix.Model.Wizard;

namespace DbBootstrap
{
    public class WizardsImporter
    {
        /// <summary>
        /// Returns one Wizard per wizard element, in file order. A missing file makes the
        /// FileStream constructor throw, and XML that does not fit the Dalneto* layout makes
        /// Deserialize throw InvalidOperationException, so no partial list is returned.
        /// </summary>
        public IList<Wizard> Import(string fileName)
        {
            DalnetoWizardsModel wrappingTag;

            // The stream is closed as soon as parsing ends, before any conversion runs.
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                var serializer = new XmlSerializer(typeof(DalnetoWizardsModel));
                wrappingTag = (DalnetoWizardsModel)serializer.Deserialize(stream);
            }

            // These Count reads, like the ones in the initializer below, need the wizards,
            // response-sets and criteria lists to be non-null.
            var wizards = new List<Wizard>(wrappingTag.Wizards.Count);

            foreach (var dalnetoWizard in wrappingTag.Wizards)
            {
                Wizard wiz = new Wizard()
                {
                    Application = dalnetoWizard.Application,
                    Market = dalnetoWizard.Market,
                    Image = dalnetoWizard.Image,
                    ResponseSets = new List<Set>(dalnetoWizard.ResponseSets.Count),
                    Criterias = new List<Criterion>(dalnetoWizard.Criteria.Count)
                };

                foreach (var dalnetoSet in dalnetoWizard.ResponseSets)
                {
                    wiz.ResponseSets.Add(ConvertResponseSet(dalnetoSet));
                }

                // Criteria are renumbered by position, overwriting the id read from the file. For
                // example, file ids 5, 9 and 2 become Id 0, 1 and 2.
                int id = 0;
                foreach (var dalnetoCriterion in dalnetoWizard.Criteria)
                {
                    var criterion = convertCriterion(dalnetoCriterion);
                    criterion.Id = id;
                    wiz.Criterias.Add(criterion);
                    id++;
                }

                wizards.Add(wiz);
            }

            return wizards;
        }

        /// <summary>
        /// Builds a Set from one set element. Each present cN attribute becomes a Conditions entry
        /// keyed by N, and each part-number child becomes a PartNumber holding only its format name
        /// and key.
        /// </summary>
        private Set ConvertResponseSet(DalnetoSet responseSet)
        {
            var set = new Set()
            {
                Conditions = new XmlDictionary<int, int?>(),
                PartNumbers = new List<PartNumber>()
            };

            // The bound of 10 covers exactly c0 to c9, so the indexer's throwing default branch is
            // never reached from here. Absent attributes are null and leave no key: c0="3" and
            // c2="7" give Conditions {0: 3, 2: 7}.
            for (int i = 0; i < 10; i++)
            {
                if (responseSet[i] != null)
                {
                    // int.Parse throws FormatException on a value that is not an integer, which
                    // aborts the whole Import.
                    set.Conditions[i] = int.Parse(responseSet[i]);
                }
            }

            foreach (var partNumber in responseSet.PartNumbers)
            {
                set.PartNumbers.Add(new PartNumber()
                {
                    FormatName = partNumber.FormatName,
                    FormatKey = partNumber.FormatKey
                });
            }

            return set;
        }

        /// <summary>
        /// The id copied here is later replaced by Import with the criterion's position.
        /// </summary>
        private Criterion convertCriterion(DalnetoCriterion dalnetoCriterion)
        {
            var criterion = new Criterion()
            {
                Caption = dalnetoCriterion.Caption,
                Id = dalnetoCriterion.Id,
                Choices = new ObservableCollection<Choice>()
            };

            // Choices keep their file ids and order, and unlike criteria they are not renumbered.
            foreach (var dalnetoChoice in dalnetoCriterion.Choices)
            {
                var choice = new Choice()
                {
                    Id = dalnetoChoice.Id,
                    Text = dalnetoChoice.Text
                };

                criterion.Choices.Add(choice);
            }

            return criterion;
        }
    }

    /// <summary>
    /// Root element of the wizard file; it shares the name dalneto with the migration root type,
    /// so each must be read with its own serializer.
    /// </summary>
    [XmlType("dalneto")]
    public class DalnetoWizardsModel
    {
        /// <summary>
        /// XmlArray expects the wizard elements to be nested inside a single wizards element.
        /// </summary>
        [XmlArray(ElementName = "wizards")]
        public virtual List<DalnetoWizard> Wizards { get; set; }
    }

    [XmlType("wizard")]
    public class DalnetoWizard
    {
        [XmlAttribute("application")]
        public virtual string Application { get; set; }

        [XmlAttribute("market")]
        public virtual string Market { get; set; }

        [XmlAttribute("image")]
        public virtual string Image { get; set; }

        [XmlAttribute("image-type")]
        public virtual string ImageType { get; set; }

        [XmlAttribute("wizard-type")]
        public virtual int WizardType { get; set; }

        [XmlArray("response-sets")]
        public virtual List<DalnetoSet> ResponseSets { get; set; }

        [XmlArray("criteria")]
        public virtual List<DalnetoCriterion> Criteria { get; set; }
    }

    [XmlType("set")]
    public class DalnetoSet
    {
        [XmlAttribute("c0")]
        public virtual string C0 { get; set; }

        [XmlAttribute("c1")]
        public virtual string C1 { get; set; }

        [XmlAttribute("c2")]
        public virtual string C2 { get; set; }

        [XmlAttribute("c3")]
        public virtual string C3 { get; set; }

        [XmlAttribute("c4")]
        public virtual string C4 { get; set; }

        [XmlAttribute("c5")]
        public virtual string C5 { get; set; }

        [XmlAttribute("c6")]
        public virtual string C6 { get; set; }

        [XmlAttribute("c7")]
        public virtual string C7 { get; set; }

        [XmlAttribute("c8")]
        public virtual string C8 { get; set; }

        [XmlAttribute("c9")]
        public virtual string C9 { get; set; }

        /// <summary>
        /// XmlElement on a list reads repeated part-number children placed directly inside set,
        /// with no wrapping element.
        /// </summary>
        [XmlElement("part-number")]
        public virtual List<DalnetoPartNumber> PartNumbers { get; set; }

        [XmlElement("format")]
        public virtual DalnetoFormat Format { get; set; }

        /// <summary>
        /// Maps index 0 to 9 onto C0 to C9 so callers can loop over the condition attributes; any
        /// other index throws.
        /// </summary>
        public string this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0:
                        return C0;
                    case 1:
                        return C1;
                    case 2:
                        return C2;
                    case 3:
                        return C3;
                    case 4:
                        return C4;
                    case 5:
                        return C5;
                    case 6:
                        return C6;
                    case 7:
                        return C7;
                    case 8:
                        return C8;
                    case 9:
                        return C9;
                    default:
                        throw new Exception("Unknown field!");
                }
            }
        }
    }

    [XmlType("part-number")]
    public class DalnetoPartNumber
    {
        [XmlAttribute("format-key")]
        public virtual string FormatKey { get; set; }

        [XmlAttribute("format-name")]
        public virtual string FormatName { get; set; }

        [XmlAttribute("name")]
        public virtual string Name { get; set; }
    }

    [XmlType("format")]
    public class DalnetoFormat
    {
        [XmlAttribute("wiremarker")]
        public virtual int Wiremarker { get; set; }
    }

    [XmlType("criterion")]
    public class DalnetoCriterion
    {
        [XmlAttribute("id")]
        public virtual int Id { get; set; }

        [XmlAttribute("caption")]
        public virtual string Caption { get; set; }

        /// <summary>
        /// Choice elements sit directly inside criterion, with no wrapper.
        /// </summary>
        [XmlElement("choice")]
        public virtual List<DalnetoChoice> Choices { get; set; }
    }

    [XmlType("choice")]
    public class DalnetoChoice
    {
        [XmlAttribute("id")]
        public virtual int Id { get; set; }

        [XmlAttribute("text")]
        public virtual string Text { get; set; }
    }
}
