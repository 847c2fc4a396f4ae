/*
 * Links a barcode dialog to a BarcodeItem. Most properties read and write straight through to the
 * item and raise PropertyChanged only when the value really changes. A rule set, built once in the
 * protected constructor, records which properties depend on which, which values each may take for
 * the current Symbology, and whether each is enabled; the Is...Enabled and ...Values properties
 * ask it on every read. When the wrapped item reports a change, OnBarcodeItemChanged calls
 * Refresh, which notifies each dependent's enabled and value-list members and then resets its
 * value through reflection in ChangeValue. A flag stops those resets, which write back to the
 * item, from starting nested cascades, and criteria read current values back through GetProperty,
 * so rule names must match public member names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BrilaRix.Form;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime;

namespace BrilaRix.Model
{
    /// <summary>
    /// View-model for the barcode dialog that wraps a BarcodeItem and uses form data rules to
    /// decide which values each dependent control offers and whether it is enabled. Changes to the
    /// item's properties cascade through Refresh to dependent properties.
    /// </summary>
    public class BarcodeDialogControlsState : IPropertyBean, INotifyPropertyChanged
    {
        /// <summary>
        /// True only while a Refresh started by an item event runs; while it is set, further item
        /// events are dropped, so at most one cascade runs at a time.
        /// </summary>
        private bool _insideRefresh;
        /// <summary>
        /// Rule keys for the builder. Most equal a public property's name; CodeMask, CodeTooltip,
        /// SupplementCodeMask and DimensionX exist here only as prefixes of their Values or
        /// Is...Enabled members, which is how Refresh reaches them. PropDataSource is never
        /// registered in AddProperties.
        /// </summary>
        public const string PropSymbology = "Symbology";
        public const string PropDataSource = "DataSource";
        public const string PropHumanReadableText = "HumanReadableText";
        public const string PropSupplementCode = "SupplementCode";
        public const string PropChecksumType = "ChecksumType";
        public const string PropSupplementSymbology = "SupplementSymbology";
        public const string PropPdfSecurity = "PdfSecurity";
        public const string PropBarRatio = "BarRatio";
        public const string PropSupplementCodeMask = "SupplementCodeMask";
        public const string PropCodeMask = "CodeMask";
        public const string PropCodeTooltip = "CodeTooltip";
        public const string PropDimensionX = "DimensionX";

        /// <summary>
        /// Assigned once in the protected constructor and never replaced; every enabled query,
        /// every value-list query and every refresh lookup goes through it.
        /// </summary>
        private IFormDataRules _formDataRules;
        /// <summary>
        /// Every value property except DataSource reads and writes this item, so the item holds the
        /// barcode's settings and this class keeps no copies of them.
        /// </summary>
        private BarcodeItem _barcodeItem;
        /// <summary>
        /// The same item seen as INotifyPropertyChanged, kept once OnBarcodeItemChanged has been
        /// attached to it.
        /// </summary>
        private INotifyPropertyChanged _notifyPropertyChanged;
        /// <summary>
        /// Names of properties that may keep their current value during a refresh instead of being
        /// reset; filled while the rules are built and read by both CanChange overloads.
        /// </summary>
        private HashSet<string> _keepOldValueProperties;
        /// <summary>
        /// Held only on this object, not on the item, and not referred to by any rule.
        /// </summary>
        private List<string> _dataSource;

        protected HashSet<string> KeepOldValueProperties
        {
            get => _keepOldValueProperties;
            // The setter runs from the protected constructor before anything can subscribe, so
            // that first notification reaches no listener.
            set
            {
                if (_keepOldValueProperties == value)
                {
                    return;
                }
                _keepOldValueProperties = value;
                RaisePropertyChanged(nameof (KeepOldValueProperties));
            }
        }
        /// <summary>
        /// Also notifies the mask and tooltip, since both derive from the symbology. Dependent rule
        /// properties are updated through the item's own change event.
        /// </summary>
        public BarcodeSymbology Symbology
        {
            get => _barcodeItem.Symbology;
            set
            {
                // The guard stops a write, and with it any cascade, when the view or ChangeValue
                // assigns the value already held.
                if (Symbology == value)
                {
                    return;
                }
                // If the item raises PropertyChanged here, OnBarcodeItemChanged runs Refresh for
                // Symbology during this call, so dependent values are reset before the three
                // notices below go out.
                _barcodeItem.Symbology = value;
                RaisePropertyChanged(nameof (CodeMaskValues));
                RaisePropertyChanged(nameof (CodeTooltipValues));
                RaisePropertyChanged(nameof (Symbology));
            }
        }
        /// <summary>
        /// Kept across symbology changes; because no HumanReadableTextValues member exists, a
        /// refresh goes through the one-argument CanChange and resets it only while
        /// IsHumanReadableTextEnabled is not true.
        /// </summary>
        public bool HumanReadableText
        {
            get => _barcodeItem.HumanReadableText;
            set
            {
                if (HumanReadableText == value)
                {
                    return;
                }
                _barcodeItem.HumanReadableText = value;
                RaisePropertyChanged(nameof (HumanReadableText));
            }
        }

        /// <summary>
        /// Not in KeepOldValueProperties, so every Symbology refresh reassigns it to the first
        /// entry of BarRatioValues even when the old ratio is still offered.
        /// </summary>
        public BarRatio BarRatio
        {
            get => _barcodeItem.BarRatio;
            set
            {
                if (BarRatio == value)
                {
                    return;
                }
                _barcodeItem.BarRatio = value;
                RaisePropertyChanged(nameof (BarRatio));
            }
        }

        /// <summary>
        /// Has no rule entry and passes straight through to the item.
        /// </summary>
        public Size BarDimensions
        {
            get => _barcodeItem.BarDimensions;
            set
            {
                if (BarDimensions == value)
                {
                    return;
                }
                _barcodeItem.BarDimensions = value;
                RaisePropertyChanged(nameof (BarDimensions));
            }
        }

        /// <summary>
        /// A Symbology refresh reassigns it to the first entry of PdfSecurityValues, so moving away
        /// from Pdf417 drops any level the user chose.
        /// </summary>
        public PdfSecurityType PdfSecurity
        {
            get => _barcodeItem.PdfSecurity;
            set
            {
                if (PdfSecurity == value)
                {
                    return;
                }
                _barcodeItem.PdfSecurity = value;
                RaisePropertyChanged(nameof (PdfSecurity));
            }
        }
        /// <summary>
        /// No SupplementCodeValues member exists, so when a refresh reaches SupplementCode,
        /// ChangeValue assigns null here directly and clears whatever code was typed.
        /// </summary>
        public string SupplementCode
        {
            get => _barcodeItem.SupplementCode;
            set
            {
                // Ordinal comparison: a change in letter case alone counts as a change and is
                // written through.
                if (string.Equals(SupplementCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _barcodeItem.SupplementCode = value;
                RaisePropertyChanged(nameof (SupplementCode));
            }
        }

        /// <summary>
        /// The mask and the supplement code enabled state both derive from this value, so they are
        /// notified together with it.
        /// </summary>
        public SupplementSymbology SupplementSymbology
        {
            get => _barcodeItem.SupplementSymbology;
            set
            {
                if (SupplementSymbology == value)
                {
                    return;
                }
                _barcodeItem.SupplementSymbology = value;
                RaisePropertyChanged(nameof (SupplementCodeMaskValues));
                RaisePropertyChanged(nameof (IsSupplementCodeEnabled));
                RaisePropertyChanged(nameof (SupplementSymbology));
            }
        }

        /// <summary>
        /// Reset on each Symbology refresh to the first entry of ChecksumTypeValues; for Code128A
        /// the criteria list only Mod103, so that becomes the value.
        /// </summary>
        public ChecksumType ChecksumType
        {
            get => _barcodeItem.ChecksumType;
            set
            {
                if (ChecksumType == value)
                {
                    return;
                }
                _barcodeItem.ChecksumType = value;
                RaisePropertyChanged(nameof (ChecksumType));
            }
        }

        /// <summary>
        /// The caption members have no rule entries; they only pass values to and from the item and
        /// notify.
        /// </summary>
        public Allign CaptionAlign
        {
            get => _barcodeItem.CaptionAlign;
            set
            {
                if (CaptionAlign == value)
                {
                    return;
                }
                _barcodeItem.CaptionAlign = value;
                RaisePropertyChanged(nameof (CaptionAlign));
            }
        }

        public CaptionPosition CaptionPosition
        {
            get => _barcodeItem.CaptionPosition;
            set
            {
                if (CaptionPosition == value)
                {
                    return;
                }
                _barcodeItem.CaptionPosition = value;
                RaisePropertyChanged(nameof (CaptionPosition));
            }
        }

        public string Caption
        {
            get => _barcodeItem.Caption;
            set
            {
                if (string.Equals(Caption, value, StringComparison.Ordinal))
                {
                    return;
                }
                _barcodeItem.Caption = value;
                RaisePropertyChanged(nameof (Caption));
            }
        }

        public SeriesHolder CaptionSeries
        {
            get => _barcodeItem.CaptionSeries;
            set
            {
                if (CaptionSeries == value)
                {
                    return;
                }
                _barcodeItem.CaptionSeries = value;
                RaisePropertyChanged(nameof (CaptionSeries));
            }
        }

        /// <summary>
        /// Compared by reference: assigning a different list with the same strings still notifies,
        /// while editing the held list in place raises nothing.
        /// </summary>
        public List<string> DataSource
        {
            get => _dataSource;
            set
            {
                if (_dataSource == value)
                {
                    return;
                }
                _dataSource = value;
                RaisePropertyChanged(nameof (DataSource));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The rules hand back objects that Cast turns into BarcodeSymbology while they are
        /// enumerated, so a registered value object of another type would throw
        /// InvalidCastException at that point.
        /// </summary>
        public IEnumerable<BarcodeSymbology> SymbologyValues=>_formDataRules.GetValuesForProperty(nameof (Symbology), this).Cast<BarcodeSymbology>();

        /// <summary>
        /// Recomputed on each read; the view learns to re-read it only through the notice that
        /// Refresh raises under this name.
        /// </summary>
        public bool IsHumanReadableTextEnabled => _formDataRules.IsPropertyEnabled(nameof (HumanReadableText), this);
        /// <summary>
        /// Taken from BarcodeValidator, not from the rules; the CodeMask dependency exists only so
        /// a Symbology refresh raises a notice under this name.
        /// </summary>
        public string CodeMaskValues => BarcodeValidator.GetCodeMask(Symbology);
        public string CodeTooltipValues=> BarcodeValidator.GetCodeToolTip(Symbology);
        /// <summary>
        /// Regex mask for the supplement code field: two digits for TwoDigit, five for FiveDigit,
        /// otherwise an empty mask.
        /// </summary>
        public string SupplementCodeMaskValues
        {
            get
            {
                var empty = "";
                if (SupplementSymbology == SupplementSymbology.TwoDigit)
                {
                    empty = "([0-9]){2}";

                }
                else if (SupplementSymbology == SupplementSymbology.FiveDigit)
                {
                    empty = "([0-9]){5}";
                }
                return empty;
            }
        }

        /// <summary>
        /// Decided here rather than by the rules, so it relies on explicit notices: the
        /// SupplementSymbology setter raises one, and Refresh raises one for the SupplementCode
        /// dependent.
        /// </summary>
        public bool IsSupplementCodeEnabled=> SupplementSymbology != SupplementSymbology.None;

        public bool IsSupplementSymbologyEnabled=> _formDataRules.IsPropertyEnabled(nameof (SupplementSymbology), this);

        public bool IsChecksumTypeEnabled => _formDataRules.IsPropertyEnabled(nameof (ChecksumType), this);

        /// <summary>
        /// ChangeValue takes the first element as the reset value, so the order in which the rules
        /// yield these entries decides the default checksum after a symbology change.
        /// </summary>
        public IEnumerable<ChecksumType> ChecksumTypeValues=> _formDataRules.GetValuesForProperty(nameof (ChecksumType), this).Cast<ChecksumType>();

        public IEnumerable<SupplementSymbology> SupplementSymbologyValues=> _formDataRules.GetValuesForProperty(nameof (SupplementSymbology), this).Cast<SupplementSymbology>();

        /// <summary>
        /// Uses the constant because this class has no DimensionX property; ChangeValue finds
        /// nothing to set, so a refresh only raises this name and DimensionXValues.
        /// </summary>
        public bool IsDimensionXEnabled => _formDataRules.IsPropertyEnabled(PropDimensionX, this);

        public bool IsPdfSecurityEnabled => _formDataRules.IsPropertyEnabled(nameof (PdfSecurity), this);

        public IEnumerable<PdfSecurityType> PdfSecurityValues=> _formDataRules.GetValuesForProperty(nameof (PdfSecurity), this).Cast<PdfSecurityType>();

        public bool IsBarRatioEnabled => _formDataRules.IsPropertyEnabled(nameof (BarRatio), this);
        /// <summary>
        /// For Code39 the first BarRatio criteria offer all three ratios; for a symbology outside
        /// that list, such as QrCode, only TwoWideToOneNarrow is offered.
        /// </summary>
        public IEnumerable<BarRatio> BarRatioValues=> _formDataRules.GetValuesForProperty(nameof (BarRatio), this).Cast<BarRatio>();
        /// <summary>
        /// The item must implement INotifyPropertyChanged or the cast throws. For a new barcode a
        /// Symbology change is simulated so every dependent property starts from a value valid for
        /// the initial type.
        /// </summary>
        public BarcodeDialogControlsState(BarcodeItem barcodeItem, bool isCreate)
            : this()
        {
            // The chained constructor has already built the rules and KeepOldValueProperties, so a
            // cascade started below can use both.
            _barcodeItem = barcodeItem;
            object obj = barcodeItem;
            _notifyPropertyChanged = (INotifyPropertyChanged) obj;
            // From here on each change the item reports runs Refresh, with the item's property
            // name passed unchanged as the rule key.
            _notifyPropertyChanged.PropertyChanged += OnBarcodeItemChanged;
            if (isCreate)
            {
              // The sender passed is this, not the item; OnBarcodeItemChanged ignores it. An item
              // opened for editing skips this step, so its saved choices are not replaced by reset
              // values.
              OnBarcodeItemChanged(this, new PropertyChangedEventArgs (nameof (Symbology)));
            }
        }
        /// <summary>
        /// KeepOldValueProperties has to exist before CreateRules, because AddHumanReadable adds to
        /// it.
        /// </summary>
        protected BarcodeDialogControlsState()
        {
            KeepOldValueProperties = new HashSet<string>();
            _formDataRules = CreateRules();
        }
        /// <summary>
        /// AddProperties runs first so every property is registered before any value, dependency or
        /// criteria refers to it.
        /// </summary>
        protected IFormDataRules CreateRules()
        {
            // Each Add method writes into this one builder, and ToFormDataRules turns the
            // collected entries into the rule object that is stored in _formDataRules.
            var builder = new FormDataRulesBuilder();
            AddProperties(builder);
            AddSymbologies(builder);
            AddHumanReadable(builder);
            AddSupplementSymbology(builder);
            AddChecksumType(builder);
            AddPdfSecurity(builder);
            AddBarRatio(builder);
            AddSupplementCode(builder);
            AddMasks(builder);
            AddDimensionX(builder);
            return builder.ToFormDataRules();
        }
        private void AddDimensionX(FormDataRulesBuilder builder)
        {
            // A single value with id 0 and value object 0; the DimensionX criteria in
            // AddSymbologies list this id.
            builder.AddValue(PropDimensionX, new PropertyValue(0, 0, "0"));
        }
       
        protected void AddSupplementCode(FormDataRulesBuilder builder)
        {
            // No values or criteria are given: the dependency only lets a SupplementSymbology
            // refresh reach SupplementCode, which ChangeValue then sets to null.
            builder.AddDependency(nameof (SupplementCode), nameof(SupplementSymbology));
        }
        protected void AddBarRatio(FormDataRulesBuilder builder)
        {
            // Each id is the enum's integer value, and the criteria lists below refer back to
            // these entries by that number.
            builder.AddValue(PropBarRatio, new PropertyValue((int) BarRatio.TwoWideToOneNarrow, BarRatio.TwoWideToOneNarrow, "TwoWideToOneNarrow"));
            builder.AddValue(PropBarRatio, new PropertyValue((int) BarRatio.ThreeWideToOneNarrow, BarRatio.ThreeWideToOneNarrow,"ThreeWideToOneNarrow"));
            builder.AddValue(PropBarRatio, new PropertyValue((int) BarRatio.FiveWideToTwoNarrow, BarRatio.FiveWideToTwoNarrow,"FiveWideToTwoNarrow"));
            // Symbology is the only driver, so changes to any other property never reset the
            // ratio.
            builder.AddDependency(PropBarRatio, nameof (Symbology));
            // The first matching criteria appears to win, so the AlwaysTrue fallback comes after
            // the specific list; for example Code128A falls through to Barratio2 only.
            builder.AddCriteria(nameof (BarRatio), new InCriteria(nameof (Symbology)).SetValues(new int[6]
            {
              (int) BarcodeSymbology.Codabar,
              (int) BarcodeSymbology.Code39,
              (int) BarcodeSymbology.Code39Extended,
              (int) BarcodeSymbology.HibcHibcLic,
              (int) BarcodeSymbology.Interleaved2Of5,
              (int) BarcodeSymbology.MsiPlessey
            }), new[] { (int) BarRatio.TwoWideToOneNarrow, (int) BarRatio.ThreeWideToOneNarrow, (int) BarRatio.FiveWideToTwoNarrow });
            builder.AddCriteria(nameof(BarRatio), new AlwaysTrueCriteria(), new[] { (int) BarRatio.TwoWideToOneNarrow });
        }
        
        protected void AddPdfSecurity(FormDataRulesBuilder builder)
        {
            // Eight values, None through Level7, are registered; the criteria below offer every
            // one of them only to Pdf417.
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.None, PdfSecurityType.None, nameof(PdfSecurityType.None)));
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.Level1, PdfSecurityType.Level1, nameof(PdfSecurityType.Level1)));
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.Level2, PdfSecurityType.Level2, nameof(PdfSecurityType.Level2)));
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.Level3, PdfSecurityType.Level3, nameof(PdfSecurityType.Level3)));
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.Level4, PdfSecurityType.Level4, nameof(PdfSecurityType.Level4)));
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.Level5, PdfSecurityType.Level5, nameof(PdfSecurityType.Level5)));
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.Level6, PdfSecurityType.Level6, nameof(PdfSecurityType.Level6)));
            builder.AddValue(nameof(PdfSecurity), new PropertyValue((int) PdfSecurityType.Level7, PdfSecurityType.Level7, nameof(PdfSecurityType.Level7)));
            builder.AddDependency(nameof(PdfSecurity), nameof(Symbology));
            builder.AddCriteria(nameof(PdfSecurity), new InCriteria(nameof(Symbology)).SetValues(new int[1] { (int) BarcodeSymbology.Pdf417 }), new[] { (int) PdfSecurityType.None, (int) PdfSecurityType.Level1, (int) PdfSecurityType.Level2, (int) PdfSecurityType.Level3, (int) PdfSecurityType.Level4, (int) PdfSecurityType.Level5, (int) PdfSecurityType.Level6, (int) PdfSecurityType.Level7 });
            // With this fallback in force, each other symbology offers only None, so a refresh
            // sets PdfSecurity to None after leaving Pdf417.
            builder.AddCriteria(nameof (PdfSecurity), new AlwaysTrueCriteria(), new[] { (int) PdfSecurityType.None });
        }
        protected void AddChecksumType(FormDataRulesBuilder builder)
        {
            builder.AddDependency(nameof (ChecksumType), nameof (Symbology));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.None, ChecksumType.None, nameof (ChecksumType.None)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.Code43, ChecksumType.Code43, nameof (ChecksumType.Code43)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.Mod10, ChecksumType.Mod10, nameof (ChecksumType.Mod10)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.Mod11, ChecksumType.Mod11, nameof (ChecksumType.Mod11)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.Mod16, ChecksumType.Mod16, nameof (ChecksumType.Mod16)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.Mod43, ChecksumType.Mod43, nameof (ChecksumType.Mod43)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.Mod103, ChecksumType.Mod103, nameof (ChecksumType.Mod103)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.Mod103Mod10, ChecksumType.Mod103Mod10, nameof (ChecksumType.Mod103Mod10)));
            builder.AddValue(nameof (ChecksumType), new PropertyValue((int) ChecksumType.TwoCode47, ChecksumType.TwoCode47, "TwoCode47"));
            // Example: a switch to Codabar offers None, Mod10 and Mod16, and the reset picks None
            // because it comes first in that list.
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[1] { (int) BarcodeSymbology.Codabar }), new[] { (int) ChecksumType.None, (int) ChecksumType.Mod10, (int) ChecksumType.Mod16 });
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[4]
            {
               (int) BarcodeSymbology.Code128A,
               (int) BarcodeSymbology.Code128B,
               (int) BarcodeSymbology.Code128C,
               (int) BarcodeSymbology.Code128Auto
            }), new[] { (int) ChecksumType.Mod103 });
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[2]
            {
               (int) BarcodeSymbology.Code39,
               (int) BarcodeSymbology.Code39Extended
            }), new[] { (int) ChecksumType.None, (int) ChecksumType.Code43 });
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[2]
            {
              (int) BarcodeSymbology.Code93,
              (int) BarcodeSymbology.Code93Extended
            }), new[] { (int) ChecksumType.None, (int) ChecksumType.TwoCode47 });
            // HIBC is offered Mod43 alone, so each switch to it fixes the checksum at Mod43.
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[1]
            {
              (int) BarcodeSymbology.HibcHibcLic
            }), new[] { (int) ChecksumType.Mod43 });
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[1]
            {
              (int) BarcodeSymbology.Interleaved2Of5
            }), new[] { (int) ChecksumType.None, (int) ChecksumType.Mod10 });
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[1]
            {
              (int) BarcodeSymbology.MsiPlessey
            }), new[] { (int) ChecksumType.None, (int) ChecksumType.Mod10, (int) ChecksumType.Mod11 });
            // Listed Values order matters because ChangeValue picks the first entry; for Ucc128
            // that is Mod103.
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[1]
            {
              (int) BarcodeSymbology.Ucc128
            }), new[] { (int) ChecksumType.Mod103, (int) ChecksumType.Mod103Mod10 });
            // The EAN, UPC and PostNet symbologies offer Mod10 alone, so the checksum is fixed
            // whenever one of them is chosen.
            builder.AddCriteria(nameof (ChecksumType), new InCriteria(nameof (Symbology)).SetValues(new int[6]
            {
              (int) BarcodeSymbology.EanJan13,
              (int) BarcodeSymbology.EanJan8,
              (int) BarcodeSymbology.UpcA,
              (int) BarcodeSymbology.UpcESystem0,
              (int) BarcodeSymbology.UpcESystem1,
              (int) BarcodeSymbology.PostNetZipPlus4
            }), new[] { (int) ChecksumType.Mod10 });
            // Fallback for symbologies not listed above, such as DataMatrix or QrCode: only None
            // is offered.
            builder.AddCriteria(nameof (ChecksumType), new AlwaysTrueCriteria(), new[] { (int) ChecksumType.None });
        }

        protected void AddSupplementSymbology(FormDataRulesBuilder builder)
        {
            builder.AddValue(nameof (SupplementSymbology), new PropertyValue((int) SupplementSymbology.None, SupplementSymbology.None, nameof (SupplementSymbology.None)));
            // The display texts differ from the enum names, while the ids remain the enum integers
            // that the criteria compare.
            builder.AddValue(nameof (SupplementSymbology), new PropertyValue((int) SupplementSymbology.TwoDigit, SupplementSymbology.TwoDigit, "2-digit Supplement"));
            builder.AddValue(nameof (SupplementSymbology), new PropertyValue((int) SupplementSymbology.FiveDigit, SupplementSymbology.FiveDigit, "5-digit Supplement"));
            builder.AddDependency(nameof (SupplementSymbology), nameof (Symbology));
            // Only these five symbologies offer supplements. A reset picks None, the first listed,
            // and the SupplementSymbology setter then raises IsSupplementCodeEnabled, which is
            // false for None.
            builder.AddCriteria(nameof (SupplementSymbology), new InCriteria(nameof (Symbology)).SetValues(new int[5]
            {
               (int) BarcodeSymbology.EanJan13,
               (int) BarcodeSymbology.EanJan8,
               (int) BarcodeSymbology.UpcA,
               (int) BarcodeSymbology.UpcESystem0,
               (int) BarcodeSymbology.UpcESystem1
            }), new[] { (int) SupplementSymbology.None, (int) SupplementSymbology.TwoDigit, (int) SupplementSymbology.FiveDigit });
            builder.AddCriteria(nameof (SupplementSymbology), new AlwaysTrueCriteria(), new[] { (int) SupplementSymbology.None });
        }
        protected void AddHumanReadable(FormDataRulesBuilder builder)
        {
            // Both entries carry false as their value object, while their ids are 0 and 1.
            builder.AddValue(nameof (HumanReadableText), new PropertyValue(0, false, "false"));
            builder.AddValue(nameof (HumanReadableText), new PropertyValue(1, false, "true"));
            // Depending on Symbology lets a symbology refresh reach HumanReadableText;
            // KeepOldValueProperties then decides whether the value is actually reset.
            builder.AddDependency(nameof (HumanReadableText), nameof (Symbology));
            // Human-readable text is offered for every symbology except the 2D ones (DataMatrix,
            // Pdf417, QrCode), and the listed order makes true the value picked after a reset.
            builder.AddCriteria(nameof (HumanReadableText), new NotCriteria(new OrCriteria(new ICriteria[]
            {
              new PropertyEqualCriteria().Add(nameof (Symbology), (int) BarcodeSymbology.DataMatrix),
              new PropertyEqualCriteria().Add(nameof (Symbology), (int) BarcodeSymbology.Pdf417),
              new PropertyEqualCriteria().Add(nameof (Symbology), (int) BarcodeSymbology.QrCode)
            })), new int[2]
            {
              1,
              0
            });
            // Keeps the user's human-readable choice when the symbology changes, as long as it is
            // still allowed.
            KeepOldValueProperties.Add(nameof (HumanReadableText));
        }

        protected void AddMasks(FormDataRulesBuilder builder)
        {
            // None of these three names has a writable property here, so the dependencies only
            // make Refresh raise notices. For example, a Symbology change raises IsCodeMaskEnabled
            // and CodeMaskValues, and ChangeValue finds no CodeMask property to set.
            builder.AddDependency(PropSupplementCodeMask, PropSupplementSymbology);
            builder.AddDependency(PropCodeMask, PropSymbology);
            builder.AddDependency(PropCodeTooltip, PropSymbology);
        }
        protected void AddSymbologies(FormDataRulesBuilder builder)
        {
            // Ids are the enum integers, the same numbers that the In and PropertyEqual criteria
            // elsewhere compare against Symbology.
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Codabar, BarcodeSymbology.Codabar, "Codabar"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code128A, BarcodeSymbology.Code128A, "Code128A"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code128Auto, BarcodeSymbology.Code128Auto, "Code128Auto"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code128B, BarcodeSymbology.Code128B, "Code128B"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code128C, BarcodeSymbology.Code128C, "Code128C"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code39, BarcodeSymbology.Code39, "Code39"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code39Extended, BarcodeSymbology.Code39Extended, "Code39Extended"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code93, BarcodeSymbology.Code93, "Code93"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Code93Extended, BarcodeSymbology.Code93Extended, "Code93Extended"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.DataMatrix, BarcodeSymbology.DataMatrix, "DataMatrix"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.EanJan13, BarcodeSymbology.EanJan13, "EanJan13"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.EanJan8, BarcodeSymbology.EanJan8, "EanJan8"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.HibcHibcLic, BarcodeSymbology.HibcHibcLic, "HibcHibcLic"));
            builder.AddValue (nameof(Symbology), new PropertyValue((int) BarcodeSymbology.Interleaved2Of5, BarcodeSymbology.Interleaved2Of5, "Interleaved2Of5"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.MsiPlessey, BarcodeSymbology.MsiPlessey, "MsiPlessey"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Pdf417, BarcodeSymbology.Pdf417, "Pdf417"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.Ucc128, BarcodeSymbology.Ucc128, "Ucc128"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.UpcA, BarcodeSymbology.UpcA, "UpcA"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.UpcESystem0, BarcodeSymbology.UpcESystem0, "UpcESystem0"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.UpcESystem1, BarcodeSymbology.UpcESystem1, "UpcESystem1"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.PostNetZipPlus4, BarcodeSymbology.PostNetZipPlus4, "PostNetZipPlus4"));
            builder.AddValue(nameof (Symbology), new PropertyValue((int) BarcodeSymbology.QrCode, BarcodeSymbology.QrCode, "QrCode"));
            // The DimensionX dependency and criteria are declared here, while its one value is
            // added later in AddDimensionX.
            builder.AddDependency(PropDimensionX, PropSymbology);
            // DimensionX has values only when the symbology is not QrCode; the single registered
            // value has id 0.
            builder.AddCriteria(PropDimensionX, new NotCriteria(new PropertyEqualCriteria().Add(PropSymbology, (int) BarcodeSymbology.QrCode)), new[] { 0, 0 });
        }
        protected void AddProperties(FormDataRulesBuilder builder)
        {
            // Eleven names are registered; DataSource is not among them.
            builder.
              AddProperty(PropSymbology).
              AddProperty(PropHumanReadableText).
              AddProperty(PropSupplementCode).
              AddProperty(PropChecksumType).
              AddProperty(PropSupplementSymbology).
              AddProperty(PropPdfSecurity).
              AddProperty(PropBarRatio).
              AddProperty(PropCodeMask).
              AddProperty(PropCodeTooltip).
              AddProperty(PropSupplementCodeMask).
              AddProperty(PropDimensionX);
        }
 
        /// <summary>
        /// Lets the rule criteria read current values by name through reflection. An unknown name
        /// causes a NullReferenceException.
        /// </summary>
        public object GetProperty(string name) => GetType().GetProperty(name).GetValue(this);

        /// <summary>
        /// For every property that depends on the changed one, notify the view that its enabled
        /// state and value list may differ, then pick a valid value. The notifications come first
        /// so bindings read the new lists before the value moves.
        /// </summary>
        protected void Refresh(string property)
        {
            foreach (var dependentProperty in _formDataRules.GetRefreshDependencies(property))
            {
                // The name is built by convention and raised whether or not such a member exists,
                // as with IsCodeMaskEnabled.
                RaisePropertyChanged(GetIsEnablePropertyName(dependentProperty));
                RaisePropertyChanged(GetValuesPropertyName(dependentProperty));
                // ChangeValue writes through this class's setters, which write to the item and may
                // raise item events; the _insideRefresh guard drops those.
                ChangeValue(dependentProperty);
            }
        }
     
        public virtual void RaisePropertyChanged(string propertyName)
        {
          // With no subscriber, as during construction, nothing is raised.
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
          }
        }
        /// <summary>
        /// Reentrancy guard: ChangeValue sets dependent properties on the item, which raises
        /// PropertyChanged again; without the flag each nested change would start another Refresh
        /// cascade. The flag is not reset if Refresh throws, after which every later item change is
        /// ignored.
        /// </summary>
        protected void OnBarcodeItemChanged(object sender, PropertyChangedEventArgs arg)
        {
            if (_insideRefresh)
            {
                return;
            }
            _insideRefresh = true;
            // The item's property name is used as the rule key unchanged, so a cascade depends on
            // it matching a name the rules know.
            Refresh(arg.PropertyName);
            _insideRefresh = false;
        }
        /// <summary>
        /// Resets a dependent property after its driver changed. With a matching "Values" property,
        /// the first possible value is assigned, or null if the list is empty. Without one, null is
        /// assigned directly, which suits only reference-typed or nullable properties.
        /// </summary>
        protected void ChangeValue(string propertyName)
        {
            var valuesPropertyName = GetValuesPropertyName(propertyName);
            // Both lookups look for a public instance property with exactly this name and return
            // null when there is none, which lets the mask and DimensionX entries fall through
            // without effect.
            var propertyInfo1 = GetType().GetProperty(propertyName);
            var propertyInfo2 = GetType().GetProperty(valuesPropertyName);
            if (propertyInfo2 == null)
            {
                // Example: SupplementCode has no SupplementCodeValues, is writable and is not
                // kept, so it is set to null.
                if (propertyInfo1 != null && propertyInfo1.CanWrite && CanChange(propertyName))
                {
                    propertyInfo1.SetValue(this, null);
                }
            }
            else if (propertyInfo1 != null && propertyInfo1.CanWrite)
            {
                // The Values getter runs at this point, so it asks the rules with the driver's new
                // value already on the item.
                var possibleValues = (IEnumerable) propertyInfo2.GetValue(this);
                // For properties outside KeepOldValueProperties this returns true, so the value is
                // reset even when it is still allowed.
                if (CanChange(propertyName, propertyInfo1.GetValue(this), possibleValues))
                {
                    var enumerator = possibleValues.GetEnumerator();
                    // Only the first element is read, and an empty list gives null.
                    var obj = enumerator.MoveNext() ? enumerator.Current : null;
                    propertyInfo1.SetValue(this, obj);
                }
            }
        }
        /// <summary>
        /// Used when there is no "Values" property: a kept property is reset only while its
        /// "Is...Enabled" property is missing or not true.
        /// </summary>
        protected bool CanChange(string propertyName)
        {
            // A property that is not kept is always reset.
            if (!KeepOldValueProperties.Contains(propertyName))
            {
                return true;
            }
            var isEnableProperty = GetIsEnableProperty(propertyName);
            // Example: after a switch to QrCode, IsHumanReadableTextEnabled is read; while it is
            // not true the value is reset, and once it reads true the user's choice stays.
            return isEnableProperty == null || !Equals(isEnableProperty.GetValue(this), true);
        }
        /// <summary>
        /// Both return null when the name built by convention has no matching public property.
        /// </summary>
        protected PropertyInfo GetIsEnableProperty(string prop) => GetType().GetProperty(GetIsEnablePropertyName(prop));
        protected PropertyInfo GetValuesProperty(string prop) => GetType().GetProperty(GetValuesPropertyName(prop));
        /// <summary>
        /// These naming conventions tie a property to its "Is{Name}Enabled" and "{Name}Values"
        /// members through reflection; renaming either member silently breaks refresh for that
        /// property.
        /// </summary>
        protected string GetIsEnablePropertyName(string prop) => "Is" + prop + "Enabled";
        /// <summary>
        /// Example: ChecksumType maps to IsChecksumTypeEnabled and ChecksumTypeValues.
        /// </summary>
        protected string GetValuesPropertyName(string prop) => prop + "Values";

        /// <summary>
        /// For properties in KeepOldValueProperties, the current value survives a refresh while it
        /// is still among the possible values; all other properties always reset to the first
        /// possible value.
        /// </summary>
        private bool CanChange(string propertyName, object value, IEnumerable possibleValues)
        {
            // A null list gives nothing to check the old value against, so the reset goes ahead.
            if (!KeepOldValueProperties.Contains(propertyName) || possibleValues == null)
            {
                return true;
            }
            // Contains uses object equality, so boxed enum values match by value. True means the
            // old value is no longer offered and must be replaced.
            return !possibleValues.Cast<object>().Contains(value);
        }
    }
}
