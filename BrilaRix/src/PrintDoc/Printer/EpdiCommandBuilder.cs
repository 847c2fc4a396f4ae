/*
 * Configures Epson printers through the EPDMControl driver interface instead of a text command.
 * When applied, EpdiPrinterCommand pushes the current DevMode to the printer, opens the driver,
 * and finds or creates a media layout named after the format. It then selects that layout, updates
 * the DevMode, and stores the DevMode it reads back in PrinterInfo. All settings are read from the
 * builder's base fields at apply time. _isCw6xx chooses between the _4 and _3 variants of the
 * driver calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.epson.label.driver;
using DevExpress.Mvvm.Native;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Printer
{
    public class EpdiCommandBuilder : PrintCommandBuilderBase
    {
        /// <summary>
        /// Set in the constructor from the printer name. It selects the _4 layout calls and the
        /// ALLLABEL media type for continuous tape.
        /// </summary>
        private bool _isCw6xx;

        public class EpdiPrinterCommand : IPrinterCommand
        {
            #region Fields
            protected EpdiCommandBuilder Builder;
            protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();
            protected FormatUtil FormatUtil = FormatUtil.GetInstance();
            /// <summary>
            /// Looked up by exact, case-sensitive media type name in GetMediaTypeId, after the
            /// continuous-tape check.
            /// </summary>
            protected Dictionary<string, MediaTypeID> MediaTypeNameToIdMap = new Dictionary<string, MediaTypeID>
            {
                { "Component", MediaTypeID.EPDM_MEDIATYPE_BMDIECUTGAP },
                { "Continuous Tape", MediaTypeID.EPDM_MEDIATYPE_RECEIPT },
                { "Die-cut Label(Gap)", MediaTypeID.EPDM_MEDIATYPE_DIECUT },
                { "Die-cut Label(BM)", MediaTypeID.EPDM_MEDIATYPE_BMDIECUT },
                { "Black Mark Die-cut Label(Gap)", MediaTypeID.EPDM_MEDIATYPE_BMDIECUTGAP },
                { "Full-page Label", MediaTypeID.EPDM_MEDIATYPE_ALLLABEL },
                { "Black Mark Full-page Label", MediaTypeID.EPDM_MEDIATYPE_BMALLLABEL },
                { "Continuous Paper", MediaTypeID.EPDM_MEDIATYPE_RECEIPT },
                { "Black Mark Continuous Paper", MediaTypeID.EPDM_MEDIATYPE_BMRECEIPT },
                { "Transparent Die-cut Label", MediaTypeID.EPDM_MEDIATYPE_TPDIECUT },
                { "Transparent Full-page Label", MediaTypeID.EPDM_MEDIATYPE_TPALLLABEL }
            };
            #endregion

            public EpdiPrinterCommand(EpdiCommandBuilder builder)
            {
                Builder = builder;
            }
            
            /// <summary>
            /// The DevMode is written to the printer before Open so the driver starts from it.
            /// printerInfo.DevMode is replaced only if DoApply succeeds, and Close runs even when
            /// DoApply throws.
            /// </summary>
            public virtual void Apply(PrinterInfo printerInfo)
            {
                var control = EPDMControl.GetInstance();
                var printerName = printerInfo.PrinterName;
                try
                {
                    PrinterUtil.SetDevMode(printerName, printerInfo.DevMode);
                    control.Open(printerName, PrinterUtil.GetPrinterPort(printerName));
                    DoApply(control);
                    var devMode = control.GetDevMode();
                    DebugDevMode(printerInfo, devMode);
                    printerInfo.DevMode = devMode;
                }
                finally
                {
                    control.Close(true);
                }
            }

            public bool ProcessorShouldNotSetPageSize()
            {
                // False, so the caller's own page-size step still runs.
                return false;
            }

            private static void DebugDevMode(PrinterInfo printerInfo, byte[] devMode)
            {
            }

            protected virtual void DoApply(EPDMControl control)
            {
                var pageSize = Builder.PageSize;
                // Converted to millimetres and multiplied by 10, then truncated to short; for
                // example, 50 mm gives 500.
                short pageSizeX = (short)(BrilaRix.PrintDoc.MeasureUtil.GetInstance().ConvertMeasure(pageSize.Width, Unit.Millimeters, Builder.Units) * 10);
                short pageSizeY = (short)(BrilaRix.PrintDoc.MeasureUtil.GetInstance().ConvertMeasure(pageSize.Height, Unit.Millimeters, Builder.Units) * 10);
                // Smaller sizes are raised to these floors; for example, a width of 250 becomes
                // 300.
                if (pageSizeX < 300)
                    pageSizeX = 300;
                if (pageSizeY < 153)
                    pageSizeY = 153;

                try
                {
                    string layoutName = GetMediaLayoutName();
                    // -1 means no layout has this name yet.
                    int mediaLayoutId = FindLayoutByName(control, layoutName);
                    bool foundByName = mediaLayoutId >= 0;
                    if (mediaLayoutId < 0)
                    {
                        // A new layout gets its media type, autocut and print quality. It is then
                        // looked up again to get the ID the driver assigned.
                        if(Builder._isCw6xx) control.AddMediaLayout_4(layoutName, pageSizeX, pageSizeY, GetMediaTypeId(), GetAutoCutId(), GetPrintQualityId(), 0);
                        else control.AddMediaLayout_3(layoutName, pageSizeX, pageSizeY, GetMediaTypeId(), GetAutoCutId(), GetPrintQualityId(), 0);
                        mediaLayoutId = FindLayoutByName(control, layoutName);
                    }

                    control.SetMediaLayout(mediaLayoutId);
                    // Only a layout that already existed is updated to the current size, and on
                    // CW-C6xx also to the current autocut. The update calls do not pass a media
                    // type.
                    if(foundByName)
                    {
                        if (Builder._isCw6xx) control.UpdateMediaLayout4((ushort) mediaLayoutId, layoutName, pageSizeX, pageSizeY, GetAutoCutId());
                        else control.UpdateMediaLayout3((ushort) mediaLayoutId, layoutName, pageSizeX, pageSizeY);
                    }

                    // Commits the selection so that GetDevMode in Apply returns it.
                    control.UpdateDevMode();
                }
                catch (EPDMException)
                {
                    throw;
                }
            }

            protected PrintQualityID GetPrintQualityId()
            {
                return PrintQualityID.EPDM_QUALITY_720X360;
            }

            protected AutocutID GetAutoCutId()
            {
                // A butt cut on continuous tape cuts after a set number of pages, and on other
                // media only after the last page. Any other cut type turns autocut off.
                if (Builder.CutType == CutType.Butt)
                {
                    if (FormatUtil.IsContinuousTape(new Format { MediaType = Builder.MediaType }))
                        return AutocutID.EPDM_AUTOCUT_ON_AFTER_SPECIFIED_NUMBER_OF_PAGES;
                    return AutocutID.EPDM_AUTOCUT_ON_ONLY_AFTER_LAST_PAGE;
                }
                return AutocutID.EPDM_AUTOCUT_OFF_STOP_AT_THE_PRINT_END_POSITION;
            }

            protected MediaTypeID GetMediaTypeId()
            {
                // Order of checks: continuous tape first, then the name map, then a positive gap
                // counts as die-cut. A null media type, or one matching none of these, gives
                // BMRECEIPT.
                if (Builder.MediaType != null)
                {
                    if(FormatUtil.IsContinuousTape(new Format { MediaType = Builder.MediaType }))
                    {
                        return Builder._isCw6xx ? MediaTypeID.EPDM_MEDIATYPE_ALLLABEL : MediaTypeID.EPDM_MEDIATYPE_RECEIPT;
                    }
                    if (MediaTypeNameToIdMap.TryGetValue(Builder.MediaType.Name, out var id))
                        return id;
                    if (Builder.GapValue.GetValueOrDefault(0) > 0)
                        return MediaTypeID.EPDM_MEDIATYPE_DIECUT;
                }
                return MediaTypeID.EPDM_MEDIATYPE_BMRECEIPT;
            }

            /// <summary>
            /// The format name is also the layout name, so formats with equal names share and
            /// overwrite one driver layout. A null or empty name uses "BrilaRix".
            /// </summary>
            protected string GetMediaLayoutName()
            {
                string layoutName = "BrilaRix";
                if (!string.IsNullOrEmpty(Builder.FormatName))
                    layoutName = Builder.FormatName;
                return layoutName;
            }

            protected int FindLayoutByName(EPDMControl control, string mediaLayoutName)
            {
                // Returns the driver ID of the first layout whose name matches exactly, or -1.
                int res = -1;
                int layoutCount;
                var layouts = Builder._isCw6xx ? control.GetMediaLayoutList_4(out layoutCount) : control.GetMediaLayoutList_3(out layoutCount);
                foreach (var layout in layouts)
                {
                    if (mediaLayoutName.Equals(layout.StrMediaLayout))
                    {
                        res = layout.MediaLayoutID;
                        break;
                    }
                }

                return res;
            }
        }

        public override IPrinterCommand GetNativeCommand()
        {
            // The command keeps a reference to this builder and reads its fields when applied.
            return new EpdiPrinterCommand(this);
        }

        public EpdiCommandBuilder(string printerName)
        {
            // Case-sensitive check. The factory passes an upper-cased name, so the original name
            // matches in any case.
            if(printerName.Contains("CW-C6500"))
                _isCw6xx = true;
        }
    }
}
