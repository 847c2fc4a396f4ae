/*
 * Holds the enabled flag and current value of each label-editor toolbar button and keeps them in
 * step with state reports from the embedded editor. Shout receives the editor's whole state as one
 * JSON string. The Update helpers then pick out one entry per button and write IsEnabled and Value
 * into the ButtonState objects that the constructor created. A few results are forwarded to the
 * LabelEditorViewModel given to the constructor, namely font family, font size and a non-zero
 * zoom. Some buttons are derived from others only after their sources have been refreshed, so the
 * order of calls inside Shout matters. Copy, paste, model-change, barcode-resize and upload
 * callbacks become view-model calls, the IsDirty flag, or events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DevExpress.Xpf.Ribbon;
using BrilaRix.Model.LabelNs;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime.Serialization;
using BrilaRix.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrilaRix.Model.LabelEditor;

public partial class EditorState : INotifyPropertyChanged
{
	/// <summary>
	/// Volatile, so a write made on one thread is seen by reads on another without a lock. Only the
	/// IsBusy property reads or writes it.
	/// </summary>
	private volatile bool _isBusy;

	/// <summary>
	/// NotifyEditorEvent compares incoming names against this text with plain string equality. A
	/// name that differs in any character, including letter case, is ignored there.
	/// </summary>
	public const string EDITOR_EVENT_NAME_BARCODE_ITEM_RESIZED = "barcode_item_resized";

	/// <summary>
	/// Written only through IsDirty, so each real change from false to true, or back, raises one
	/// PropertyChanged notification.
	/// </summary>
	private bool _isDirty;

	/// <summary>
	/// Written only through Project, which skips both the write and the notification when the new
	/// text is ordinally equal to the stored one.
	/// </summary>
	private string _project;

	/// <summary>
	/// Each ButtonState field from here on is created in the constructor and then changed in place
	/// by Shout. Its entry key in the state JSON usually matches the field name. Fields whose key
	/// differs, or whose state is derived rather than read, are noted where they appear.
	/// </summary>
	private ButtonState<bool> _bold;

	private ButtonState<bool> _italic;

	private ButtonState<bool> _strikethrough;

	private ButtonState<bool> _underline;

	private ButtonState<bool> _subscript;

	private ButtonState<bool> _superscript;

	private ButtonState<bool> _vAlignTop;

	private ButtonState<bool> _vAlignMiddle;

	private ButtonState<bool> _vAlignBottom;

	private ButtonState<bool> _hAlignLeft;

	private ButtonState<bool> _hAlignCenter;

	private ButtonState<bool> _hAlignRight;

	private ButtonState<bool> _selectAll;

	private ButtonState<bool> _textSwap;

	private ButtonState<bool> _textSwapNewLabels;

	private ButtonState<bool> _autosize;

	private ButtonState<bool> _twoSidedPrinting;

	private ButtonState<bool> _invertPrint;

	private ButtonState<bool> _printOrderDisplay;

	private ButtonState<bool> _sameContent;

	private ButtonState<bool> _autostretch;

	/// <summary>
	/// Keeps the colour text exactly as the "backgroundColor" entry sends it. No parsing or
	/// validation happens here.
	/// </summary>
	private ButtonState<string> _backgroundColor;

	/// <summary>
	/// The autofit, font-step and clear-format buttons carry string values. A non-string JSON value
	/// is converted to its text, and a failed conversion leaves null.
	/// </summary>
	private ButtonState<string> _autofit;

	private ButtonState<string> _incFont;

	private ButtonState<string> _decFont;

	/// <summary>
	/// Nullable, so a state without one common size leaves null here instead of 0.
	/// UpdateFontSizeState forwards that null unchanged to the view model.
	/// </summary>
	private ButtonState<float?> _fontSize;

	/// <summary>
	/// Holds the family name after one pair of wrapping single quotes has been removed. The same
	/// text is copied to the view model on every Shout.
	/// </summary>
	private ButtonState<string> _fontFamily;

	/// <summary>
	/// Filled from the state key "color", not "fontColor".
	/// </summary>
	private ButtonState<string> _fontColor;

	private ButtonState<string> _clearTextFormat;

	private ButtonState<bool> _enableSnapping;

	/// <summary>
	/// Filled from the singular key "insertLabel".
	/// </summary>
	private ButtonState<bool> _insertLabels;

	/// <summary>
	/// Filled from the singular key "deleteLabel". Together with _deleteCrossTableSeries, it
	/// decides whether _deleteButton is enabled.
	/// </summary>
	private ButtonState<bool> _deleteLabels;

	/// <summary>
	/// Never read from the state. Shout computes its enabled flag as its very last step, once both
	/// delete sources are up to date.
	/// </summary>
	private ButtonState<bool> _deleteButton;

	/// <summary>
	/// Raw wrap mode text from "wordWrap". UpdateWrapState turns the same entry into the three
	/// option toggles below.
	/// </summary>
	private ButtonState<string> _wordWrap;

	/// <summary>
	/// The word, char and none options are changed only by UpdateWrapState. After a non-null wrap
	/// value, exactly one of the three is true. Their IsEnabled flags are never set anywhere in
	/// this class.
	/// </summary>
	private ButtonState<bool> _wrapWordOption;

	private ButtonState<bool> _wrapCharOption;

	private ButtonState<bool> _wrapNoneOption;

	/// <summary>
	/// Filled from the key "direction".
	/// </summary>
	private ButtonState<bool> _textDirection;

	/// <summary>
	/// Integer value. A null value, or one that cannot be converted to int, becomes 0 through the
	/// catch in UpdateButtonState.
	/// </summary>
	private ButtonState<int> _cellCnt;

	/// <summary>
	/// Its value type is ObjectSelection. UpdateButtonState builds it with the project serializer
	/// when that type derives from RuntimeEntity, and with JToken.Value otherwise.
	/// </summary>
	private ButtonState<ObjectSelection> _objectSelection;

	private ButtonState<bool> _ruler;

	/// <summary>
	/// Together with _seriesChange, this decides _isSeriesEnabled. Both use object as the value
	/// type, so any JSON scalar is kept as it arrives.
	/// </summary>
	private ButtonState<object> _seriesInsert;

	private ButtonState<object> _seriesChange;

	/// <summary>
	/// Besides holding its own value, this is compared in Shout with one text box type name. A
	/// match forces the data import button on.
	/// </summary>
	private ButtonState<string> _seriesDataChange;

	/// <summary>
	/// A plain bool, not a ButtonState. Shout sets it to the logical OR of the two series buttons'
	/// enabled flags.
	/// </summary>
	private bool _isSeriesEnabled;

	private ButtonState<object> _drawShape;

	private ButtonState<int> _rotateDoc;

	/// <summary>
	/// Row height and column width are float-valued. Shout refreshes both right before its two
	/// UpdateUIVariable calls.
	/// </summary>
	private ButtonState<float> _setRowHeight;

	private ButtonState<float> _setColumnWidth;

	private ButtonState<bool> _insertRow;

	private ButtonState<bool> _insertColumn;

	/// <summary>
	/// Row and column deletion use object values, so the JSON value is kept without conversion to a
	/// specific type.
	/// </summary>
	private ButtonState<object> _deleteRows;

	private ButtonState<object> _deleteColumns;

	private ButtonState<bool> _mergeCells;

	private ButtonState<bool> _splitCells;

	private ButtonState<bool> _autoFitObject;

	/// <summary>
	/// LockItem value. It is built by the serializer when LockItem derives from RuntimeEntity, and
	/// by JToken.Value otherwise.
	/// </summary>
	private ButtonState<LockItem> _lockUnlock;

	private ButtonState<BrilaRix.Model.LabelNs.ContentItem> _editShape;

	/// <summary>
	/// After the "dataImport" entry has been applied, Shout may override its enabled flag to true.
	/// </summary>
	private ButtonState<Format> _dataImport;

	private ButtonState<Margins> _setMargins;

	private ButtonState<object> _objectAlign;

	private ButtonState<object> _objectOrderingUp;

	private ButtonState<object> _objectOrderingDown;

	/// <summary>
	/// The border, lock-mode and margins buttons hold typed values. Each goes through the same
	/// RuntimeEntity check in UpdateButtonState as the other typed buttons.
	/// </summary>
	private ButtonState<BorderState> _borderLabel;

	private ButtonState<EditLockMode> _objectLockMode;

	private ButtonState<EditLockMode> _labelLockMode;

	/// <summary>
	/// Raw flag text from "flag". UpdateFlagState spreads the same entry over the eight toggles
	/// below.
	/// </summary>
	private ButtonState<string> _flag;

	/// <summary>
	/// Each of the eight toggles is true only when the flag text equals the part of its property
	/// name after "Flag_". For example, "HOR_B_M" sets Flag_HOR_B_M.
	/// </summary>
	private ButtonState<bool> _flagHorBM;

	private ButtonState<bool> _flagHorBNM;

	private ButtonState<bool> _flagHorUM;

	private ButtonState<bool> _flagHorUNM;

	private ButtonState<bool> _flagVerLM;

	private ButtonState<bool> _flagVerLNM;

	private ButtonState<bool> _flagVerRM;

	private ButtonState<bool> _flagVerRNM;

	/// <summary>
	/// First enabled as the inverse of _ungroup. It is then replaced by the "group" entry whenever
	/// that entry carries an enabled flag.
	/// </summary>
	private ButtonState<bool> _group;

	private ButtonState<bool> _ungroup;

	private ButtonState<int> _groupChange;

	private ButtonState<float> _minLabelHeight;

	/// <summary>
	/// A list of ints read from a JSON array under "labelIndex". UpdateRowColumns passes its Value
	/// on in RowColumnChanged.
	/// </summary>
	private ButtonState<List<int>> _labelIndex;

	/// <summary>
	/// Filled from the key "setLabelHeight", not "labelHeight".
	/// </summary>
	private ButtonState<float> _labelHeight;

	private ButtonState<bool> _dynamicHeight;

	/// <summary>
	/// Filled from the key "wireMarker", with a capital M.
	/// </summary>
	private ButtonState<bool> _wiremarker;

	private ButtonState<bool> _undo;

	private ButtonState<bool> _redo;

	/// <summary>
	/// Horizontal increase and decrease are string-valued, while the other four spacing buttons are
	/// bool-valued. The same JSON value therefore converts differently depending on which of them
	/// it targets.
	/// </summary>
	private ButtonState<string> _horizontalSpacingInc;

	private ButtonState<string> _horizontalSpacingDec;

	private ButtonState<bool> _horizontalSpacingNormal;

	private ButtonState<bool> _verticalSpacingInc;

	private ButtonState<bool> _verticalSpacingDec;

	private ButtonState<bool> _verticalSpacingNormal;

	private ButtonState<bool> _hasSeries;

	private ButtonState<bool> _hasGrpBackSide;

	/// <summary>
	/// Its enabled flag also feeds _deleteButton at the end of Shout.
	/// </summary>
	private ButtonState<string> _deleteCrossTableSeries;

	private ButtonState<bool> _seriesAcrossTablesInsert;

	private ButtonState<bool> _hasCrossSeries;

	private ButtonState<bool> _hasCellsWithSeries;

	/// <summary>
	/// The label and page navigation buttons are read from keys with the same names, from
	/// "firstLabel" through "lastPage".
	/// </summary>
	private ButtonState<bool> _firstLabel;

	private ButtonState<bool> _previousLabel;

	private ButtonState<bool> _nextLabel;

	private ButtonState<bool> _lastLabel;

	private ButtonState<bool> _firstPage;

	private ButtonState<bool> _previousPage;

	private ButtonState<bool> _nextPage;

	private ButtonState<bool> _lastPage;

	private ButtonState<string> _incUiUnits;

	private ButtonState<string> _mmUiUnits;

	private ButtonState<bool> _copy;

	private ButtonState<bool> _paste;

	private ButtonState<bool> _cut;

	/// <summary>
	/// The four view rotation buttons are never read from the state. UpdateRotateView sets only
	/// their enabled flags, from the selected document's rotation angle.
	/// </summary>
	private ButtonState<bool> _rotate0View;

	private ButtonState<bool> _rotate90View;

	private ButtonState<bool> _rotate180View;

	private ButtonState<bool> _rotate270View;

	/// <summary>
	/// Integer zoom. UpdateZoomState forwards a non-zero value to
	/// LabelEditorViewModel.ZoomTrackerValue.
	/// </summary>
	private ButtonState<int> _zoom;

	/// <summary>
	/// Filled from the key "breakSeries".
	/// </summary>
	private ButtonState<bool> _separate;

	/// <summary>
	/// Set once by the constructor. Shout, the forwarding methods and UpdateRotateView all
	/// dereference it.
	/// </summary>
	private LabelEditorViewModel _labelEditorViewModel;

	/// <summary>
	/// A public field rather than a property, so reading or writing it raises no PropertyChanged
	/// notification.
	/// </summary>
	public bool ProcessingStates;

	/// <summary>
	/// Holds the PropertyChanged subscribers and is swapped atomically by the custom add and remove
	/// accessors. The attribute tells serializers that honor it to skip the handler list.
	/// </summary>
	[NonSerialized]
	private PropertyChangedEventHandler _propertyChanged;

	/// <summary>
	/// One instance per EditorState. It is used for RuntimeEntity button values and for barcode
	/// resize payloads.
	/// </summary>
	private BrilaRixSerializer _brilaRixSerializer = new BrilaRixSerializer();

	/// <summary>
	/// Raised only by FireDocumentUploaded. Handlers take no arguments, so they cannot tell which
	/// instance triggered the upload.
	/// </summary>
	public static event Action DocumentUploaded;

	/// <summary>
	/// Raised only by NotifyEditorEvent, after the payload has been deserialized into
	/// BarcodeItemResizedEventArgs.
	/// </summary>
	public event BarcodeItemResizedEventHandler BarcodeItemResized;

	/// <summary>
	/// Raised at the end of every UpdateRowColumns call, whether that call comes from Shout or from
	/// outside.
	/// </summary>
	public event RowColumnChangedEventHandler RowColumnChanged;

	/// <summary>
	/// Raises PropertyChanged only on a real change. Repeated ModelChanged calls therefore notify
	/// once, on the first call, while the flag stays true.
	/// </summary>
	public virtual bool IsDirty
	{
		get
		{
			return _isDirty;
		}
		set
		{
			if (_isDirty != value)
			{
				_isDirty = value;
				OnPropertyChanged("IsDirty");
			}
		}
	}

	/// <summary>
	/// Unlike the other properties, this raises PropertyChanged on every set, even when the value
	/// is unchanged.
	/// </summary>
	public virtual bool IsBusy
	{
		get
		{
			return _isBusy;
		}
		set
		{
			_isBusy = value;
			OnPropertyChanged("IsBusy");
		}
	}

	public string Project
	{
		get
		{
			return _project;
		}
		set
		{
			// Compared ordinally, so a change that only differs in case still counts as a change.
			if (!string.Equals(_project, value, StringComparison.Ordinal))
			{
				_project = value;
				OnPropertyChanged("Project");
			}
		}
	}

	/// <summary>
	/// The JsonProperty name is the one Newtonsoft.Json uses when this object is serialized. For
	/// Bold it matches the key Shout reads from the editor.
	/// </summary>
	[JsonProperty("bold")]
	public ButtonState<bool> Bold
	{
		get
		{
			return _bold;
		}
		set
		{
			// Shout changes the existing ButtonState in place, so this comparison and the
			// notification run only when a different instance is assigned, as the constructor
			// does. The same holds for every ButtonState property below.
			if (_bold != value)
			{
				_bold = value;
				OnPropertyChanged("Bold");
			}
		}
	}

	[JsonProperty("italic")]
	public ButtonState<bool> Italic
	{
		get
		{
			return _italic;
		}
		set
		{
			if (_italic != value)
			{
				_italic = value;
				OnPropertyChanged("Italic");
			}
		}
	}

	/// <summary>
	/// Serialized as "strikeout", while Shout reads the editor key "strikethrough" for the same
	/// button.
	/// </summary>
	[JsonProperty("strikeout")]
	public ButtonState<bool> Strikethrough
	{
		get
		{
			return _strikethrough;
		}
		set
		{
			if (_strikethrough != value)
			{
				_strikethrough = value;
				OnPropertyChanged("Strikethrough");
			}
		}
	}

	[JsonProperty("underline")]
	public ButtonState<bool> Underline
	{
		get
		{
			return _underline;
		}
		set
		{
			if (_underline != value)
			{
				_underline = value;
				OnPropertyChanged("Underline");
			}
		}
	}

	[JsonProperty("subscript")]
	public ButtonState<bool> Subscript
	{
		get
		{
			return _subscript;
		}
		set
		{
			if (_subscript != value)
			{
				_subscript = value;
				OnPropertyChanged("Subscript");
			}
		}
	}

	[JsonProperty("superscript")]
	public ButtonState<bool> Superscript
	{
		get
		{
			return _superscript;
		}
		set
		{
			if (_superscript != value)
			{
				_superscript = value;
				OnPropertyChanged("Superscript");
			}
		}
	}

	/// <summary>
	/// The alignment properties carry no JsonProperty attribute, so Newtonsoft.Json would write
	/// them under their property names.
	/// </summary>
	public ButtonState<bool> VAlignTop
	{
		get
		{
			return _vAlignTop;
		}
		set
		{
			if (_vAlignTop != value)
			{
				_vAlignTop = value;
				OnPropertyChanged("VAlignTop");
			}
		}
	}

	public ButtonState<bool> VAlignMiddle
	{
		get
		{
			return _vAlignMiddle;
		}
		set
		{
			if (_vAlignMiddle != value)
			{
				_vAlignMiddle = value;
				OnPropertyChanged("VAlignMiddle");
			}
		}
	}

	public ButtonState<bool> VAlignBottom
	{
		get
		{
			return _vAlignBottom;
		}
		set
		{
			if (_vAlignBottom != value)
			{
				_vAlignBottom = value;
				OnPropertyChanged("VAlignBottom");
			}
		}
	}

	public ButtonState<bool> HAlignLeft
	{
		get
		{
			return _hAlignLeft;
		}
		set
		{
			if (_hAlignLeft != value)
			{
				_hAlignLeft = value;
				OnPropertyChanged("HAlignLeft");
			}
		}
	}

	public ButtonState<bool> HAlignCenter
	{
		get
		{
			return _hAlignCenter;
		}
		set
		{
			if (_hAlignCenter != value)
			{
				_hAlignCenter = value;
				OnPropertyChanged("HAlignCenter");
			}
		}
	}

	public ButtonState<bool> HAlignRight
	{
		get
		{
			return _hAlignRight;
		}
		set
		{
			if (_hAlignRight != value)
			{
				_hAlignRight = value;
				OnPropertyChanged("HAlignRight");
			}
		}
	}

	public ButtonState<bool> SelectAll
	{
		get
		{
			return _selectAll;
		}
		set
		{
			if (_selectAll != value)
			{
				_selectAll = value;
				OnPropertyChanged("SelectAll");
			}
		}
	}

	public ButtonState<bool> TextSwap
	{
		get
		{
			return _textSwap;
		}
		set
		{
			if (_textSwap != value)
			{
				_textSwap = value;
				OnPropertyChanged("TextSwap");
			}
		}
	}

	public ButtonState<bool> TextSwapNewLabels
	{
		get
		{
			return _textSwapNewLabels;
		}
		set
		{
			if (_textSwapNewLabels != value)
			{
				_textSwapNewLabels = value;
				OnPropertyChanged("TextSwapNewLabels");
			}
		}
	}

	[JsonProperty("autosize")]
	public ButtonState<bool> Autosize
	{
		get
		{
			return _autosize;
		}
		set
		{
			if (_autosize != value)
			{
				_autosize = value;
				OnPropertyChanged("Autosize");
			}
		}
	}

	/// <summary>
	/// Holds the localized caption pair given by the constructor. Its enabled flag and value come
	/// from "twoSidedPrint".
	/// </summary>
	[JsonProperty("twoSidedPrint")]
	public ButtonState<bool> TwoSidedPrinting
	{
		get
		{
			return _twoSidedPrinting;
		}
		set
		{
			if (_twoSidedPrinting != value)
			{
				_twoSidedPrinting = value;
				OnPropertyChanged("TwoSidedPrinting");
			}
		}
	}

	[JsonProperty("invertPrint")]
	public ButtonState<bool> InvertPrint
	{
		get
		{
			return _invertPrint;
		}
		set
		{
			if (_invertPrint != value)
			{
				_invertPrint = value;
				OnPropertyChanged("InvertPrint");
			}
		}
	}

	[JsonProperty("printOrderDisplay")]
	public ButtonState<bool> PrintOrderDisplay
	{
		get
		{
			return _printOrderDisplay;
		}
		set
		{
			if (_printOrderDisplay != value)
			{
				_printOrderDisplay = value;
				OnPropertyChanged("PrintOrderDisplay");
			}
		}
	}

	[JsonProperty("sameContent")]
	public ButtonState<bool> SameContent
	{
		get
		{
			return _sameContent;
		}
		set
		{
			if (_sameContent != value)
			{
				_sameContent = value;
				OnPropertyChanged("SameContent");
			}
		}
	}

	[JsonProperty("autostretch")]
	public ButtonState<bool> Autostretch
	{
		get
		{
			return _autostretch;
		}
		set
		{
			if (_autostretch != value)
			{
				_autostretch = value;
				OnPropertyChanged("Autostretch");
			}
		}
	}

	[JsonProperty("backgroundColor")]
	public ButtonState<string> BackgroundColor
	{
		get
		{
			return _backgroundColor;
		}
		set
		{
			if (_backgroundColor != value)
			{
				_backgroundColor = value;
				OnPropertyChanged("BackgroundColor");
			}
		}
	}

	[JsonProperty("autofit")]
	public ButtonState<string> Autofit
	{
		get
		{
			return _autofit;
		}
		set
		{
			if (_autofit != value)
			{
				_autofit = value;
				OnPropertyChanged("Autofit");
			}
		}
	}

	[JsonProperty("incFont")]
	public ButtonState<string> IncFont
	{
		get
		{
			return _incFont;
		}
		set
		{
			if (_incFont != value)
			{
				_incFont = value;
				OnPropertyChanged("IncFont");
			}
		}
	}

	[JsonProperty("decFont")]
	public ButtonState<string> DecFont
	{
		get
		{
			return _decFont;
		}
		set
		{
			if (_decFont != value)
			{
				_decFont = value;
				OnPropertyChanged("DecFont");
			}
		}
	}

	/// <summary>
	/// The nullable element type lets the comparison and the value both carry a missing size
	/// without using 0.
	/// </summary>
	[JsonProperty("fontSize")]
	public ButtonState<float?> FontSize
	{
		get
		{
			return _fontSize;
		}
		set
		{
			if (_fontSize != value)
			{
				_fontSize = value;
				OnPropertyChanged("FontSize");
			}
		}
	}

	[JsonProperty("fontFamily")]
	public ButtonState<string> FontFamily
	{
		get
		{
			return _fontFamily;
		}
		set
		{
			if (_fontFamily != value)
			{
				_fontFamily = value;
				OnPropertyChanged("FontFamily");
			}
		}
	}

	/// <summary>
	/// Serialized as "color", the same key Shout reads for this button.
	/// </summary>
	[JsonProperty("color")]
	public ButtonState<string> FontColor
	{
		get
		{
			return _fontColor;
		}
		set
		{
			if (_fontColor != value)
			{
				_fontColor = value;
				OnPropertyChanged("FontColor");
			}
		}
	}

	[JsonProperty("clearTextFormat")]
	public ButtonState<string> ClearTextFormat
	{
		get
		{
			return _clearTextFormat;
		}
		set
		{
			if (_clearTextFormat != value)
			{
				_clearTextFormat = value;
				OnPropertyChanged("ClearTextFormat");
			}
		}
	}

	[JsonProperty("enableSnapping")]
	public ButtonState<bool> EnableSnapping
	{
		get
		{
			return _enableSnapping;
		}
		set
		{
			if (_enableSnapping != value)
			{
				_enableSnapping = value;
				OnPropertyChanged("EnableSnapping");
			}
		}
	}

	public ButtonState<bool> InsertLabels
	{
		get
		{
			return _insertLabels;
		}
		set
		{
			if (_insertLabels != value)
			{
				_insertLabels = value;
				OnPropertyChanged("InsertLabels");
			}
		}
	}

	public ButtonState<bool> DeleteLabels
	{
		get
		{
			return _deleteLabels;
		}
		set
		{
			if (_deleteLabels != value)
			{
				_deleteLabels = value;
				OnPropertyChanged("DeleteLabels");
			}
		}
	}

	public ButtonState<bool> DeleteButton
	{
		get
		{
			return _deleteButton;
		}
		set
		{
			if (_deleteButton != value)
			{
				_deleteButton = value;
				OnPropertyChanged("DeleteButton");
			}
		}
	}

	public ButtonState<string> WordWrap
	{
		get
		{
			return _wordWrap;
		}
		set
		{
			if (_wordWrap != value)
			{
				_wordWrap = value;
				OnPropertyChanged("WordWrap");
			}
		}
	}

	public ButtonState<bool> WrapWordOption
	{
		get
		{
			return _wrapWordOption;
		}
		set
		{
			if (_wrapWordOption != value)
			{
				_wrapWordOption = value;
				OnPropertyChanged("WrapWordOption");
			}
		}
	}

	public ButtonState<bool> WrapCharOption
	{
		get
		{
			return _wrapCharOption;
		}
		set
		{
			if (_wrapCharOption != value)
			{
				_wrapCharOption = value;
				OnPropertyChanged("WrapCharOption");
			}
		}
	}

	public ButtonState<bool> WrapNoneOption
	{
		get
		{
			return _wrapNoneOption;
		}
		set
		{
			if (_wrapNoneOption != value)
			{
				_wrapNoneOption = value;
				OnPropertyChanged("WrapNoneOption");
			}
		}
	}

	public ButtonState<bool> TextDirection
	{
		get
		{
			return _textDirection;
		}
		set
		{
			if (_textDirection != value)
			{
				_textDirection = value;
				OnPropertyChanged("TextDirection");
			}
		}
	}

	public ButtonState<int> CellCnt
	{
		get
		{
			return _cellCnt;
		}
		set
		{
			if (_cellCnt != value)
			{
				_cellCnt = value;
				OnPropertyChanged("CellCnt");
			}
		}
	}

	public ButtonState<ObjectSelection> ObjectSelection
	{
		get
		{
			return _objectSelection;
		}
		set
		{
			if (_objectSelection != value)
			{
				_objectSelection = value;
				OnPropertyChanged("ObjectSelection");
			}
		}
	}

	public ButtonState<bool> Ruler
	{
		get
		{
			return _ruler;
		}
		set
		{
			if (_ruler != value)
			{
				_ruler = value;
				OnPropertyChanged("Ruler");
			}
		}
	}

	public ButtonState<object> SeriesInsert
	{
		get
		{
			return _seriesInsert;
		}
		set
		{
			if (_seriesInsert != value)
			{
				_seriesInsert = value;
				OnPropertyChanged("SeriesInsert");
			}
		}
	}

	public ButtonState<object> SeriesChange
	{
		get
		{
			return _seriesChange;
		}
		set
		{
			if (_seriesChange != value)
			{
				_seriesChange = value;
				OnPropertyChanged("SeriesChange");
			}
		}
	}

	public ButtonState<string> SeriesDataChange
	{
		get
		{
			return _seriesDataChange;
		}
		set
		{
			if (_seriesDataChange != value)
			{
				_seriesDataChange = value;
				OnPropertyChanged("SeriesDataChange");
			}
		}
	}

	/// <summary>
	/// Its setter runs on every Shout with a selected document, so PropertyChanged fires only when
	/// the combined flag flips. Example: seriesInsert disabled and seriesChange enabled gives true.
	/// </summary>
	public bool IsSeriesEnabled
	{
		get
		{
			return _isSeriesEnabled;
		}
		set
		{
			if (_isSeriesEnabled != value)
			{
				_isSeriesEnabled = value;
				OnPropertyChanged("IsSeriesEnabled");
			}
		}
	}

	public ButtonState<object> DrawShape
	{
		get
		{
			return _drawShape;
		}
		set
		{
			if (_drawShape != value)
			{
				_drawShape = value;
				OnPropertyChanged("DrawShape");
			}
		}
	}

	public ButtonState<int> RotateDoc
	{
		get
		{
			return _rotateDoc;
		}
		set
		{
			if (_rotateDoc != value)
			{
				_rotateDoc = value;
				OnPropertyChanged("RotateDoc");
			}
		}
	}

	public ButtonState<float> SetRowHeight
	{
		get
		{
			return _setRowHeight;
		}
		set
		{
			if (_setRowHeight != value)
			{
				_setRowHeight = value;
				OnPropertyChanged("SetRowHeight");
			}
		}
	}

	public ButtonState<float> SetColumnWidth
	{
		get
		{
			return _setColumnWidth;
		}
		set
		{
			if (_setColumnWidth != value)
			{
				_setColumnWidth = value;
				OnPropertyChanged("SetColumnWidth");
			}
		}
	}

	public ButtonState<bool> InsertRow
	{
		get
		{
			return _insertRow;
		}
		set
		{
			if (_insertRow != value)
			{
				_insertRow = value;
				OnPropertyChanged("InsertRow");
			}
		}
	}

	public ButtonState<bool> InsertColumn
	{
		get
		{
			return _insertColumn;
		}
		set
		{
			if (_insertColumn != value)
			{
				_insertColumn = value;
				OnPropertyChanged("InsertColumn");
			}
		}
	}

	public ButtonState<object> DeleteRows
	{
		get
		{
			return _deleteRows;
		}
		set
		{
			if (_deleteRows != value)
			{
				_deleteRows = value;
				OnPropertyChanged("DeleteRows");
			}
		}
	}

	public ButtonState<object> DeleteColumns
	{
		get
		{
			return _deleteColumns;
		}
		set
		{
			if (_deleteColumns != value)
			{
				_deleteColumns = value;
				OnPropertyChanged("DeleteColumns");
			}
		}
	}

	public ButtonState<bool> MergeCells
	{
		get
		{
			return _mergeCells;
		}
		set
		{
			if (_mergeCells != value)
			{
				_mergeCells = value;
				OnPropertyChanged("MergeCells");
			}
		}
	}

	public ButtonState<bool> SplitCells
	{
		get
		{
			return _splitCells;
		}
		set
		{
			if (_splitCells != value)
			{
				_splitCells = value;
				OnPropertyChanged("SplitCells");
			}
		}
	}

	public ButtonState<bool> AutoFitObject
	{
		get
		{
			return _autoFitObject;
		}
		set
		{
			if (_autoFitObject != value)
			{
				_autoFitObject = value;
				OnPropertyChanged("AutoFitObject");
			}
		}
	}

	public ButtonState<LockItem> LockUnlock
	{
		get
		{
			return _lockUnlock;
		}
		set
		{
			if (_lockUnlock != value)
			{
				_lockUnlock = value;
				OnPropertyChanged("LockUnlock");
			}
		}
	}

	public ButtonState<BrilaRix.Model.LabelNs.ContentItem> EditShape
	{
		get
		{
			return _editShape;
		}
		set
		{
			if (_editShape != value)
			{
				_editShape = value;
				OnPropertyChanged("EditShape");
			}
		}
	}

	public ButtonState<Format> DataImport
	{
		get
		{
			return _dataImport;
		}
		set
		{
			if (_dataImport != value)
			{
				_dataImport = value;
				OnPropertyChanged("DataImport");
			}
		}
	}

	public ButtonState<Margins> SetMargins
	{
		get
		{
			return _setMargins;
		}
		set
		{
			if (_setMargins != value)
			{
				_setMargins = value;
				OnPropertyChanged("SetMargins");
			}
		}
	}

	public ButtonState<object> ObjectAlign
	{
		get
		{
			return _objectAlign;
		}
		set
		{
			if (_objectAlign != value)
			{
				_objectAlign = value;
				OnPropertyChanged("ObjectAlign");
			}
		}
	}

	public ButtonState<object> ObjectOrderingUp
	{
		get
		{
			return _objectOrderingUp;
		}
		set
		{
			if (_objectOrderingUp != value)
			{
				_objectOrderingUp = value;
				OnPropertyChanged("ObjectOrderingUp");
			}
		}
	}

	public ButtonState<object> ObjectOrderingDown
	{
		get
		{
			return _objectOrderingDown;
		}
		set
		{
			if (_objectOrderingDown != value)
			{
				_objectOrderingDown = value;
				OnPropertyChanged("ObjectOrderingDown");
			}
		}
	}

	public ButtonState<BorderState> BorderLabel
	{
		get
		{
			return _borderLabel;
		}
		set
		{
			if (_borderLabel != value)
			{
				_borderLabel = value;
				OnPropertyChanged("BorderLabel");
			}
		}
	}

	public ButtonState<EditLockMode> ObjectLockMode
	{
		get
		{
			return _objectLockMode;
		}
		set
		{
			if (_objectLockMode != value)
			{
				_objectLockMode = value;
				OnPropertyChanged("ObjectLockMode");
			}
		}
	}

	public ButtonState<EditLockMode> LabelLockMode
	{
		get
		{
			return _labelLockMode;
		}
		set
		{
			if (_labelLockMode != value)
			{
				_labelLockMode = value;
				OnPropertyChanged("LabelLockMode");
			}
		}
	}

	public ButtonState<string> Flag
	{
		get
		{
			return _flag;
		}
		set
		{
			if (_flag != value)
			{
				_flag = value;
				OnPropertyChanged("Flag");
			}
		}
	}

	/// <summary>
	/// The notification name keeps the underscores of the property name, so bindings must use the
	/// exact same spelling.
	/// </summary>
	public ButtonState<bool> Flag_HOR_B_M
	{
		get
		{
			return _flagHorBM;
		}
		set
		{
			if (_flagHorBM != value)
			{
				_flagHorBM = value;
				OnPropertyChanged("Flag_HOR_B_M");
			}
		}
	}

	public ButtonState<bool> Flag_HOR_B_NM
	{
		get
		{
			return _flagHorBNM;
		}
		set
		{
			if (_flagHorBNM != value)
			{
				_flagHorBNM = value;
				OnPropertyChanged("Flag_HOR_B_NM");
			}
		}
	}

	public ButtonState<bool> Flag_HOR_U_M
	{
		get
		{
			return _flagHorUM;
		}
		set
		{
			if (_flagHorUM != value)
			{
				_flagHorUM = value;
				OnPropertyChanged("Flag_HOR_U_M");
			}
		}
	}

	public ButtonState<bool> Flag_HOR_U_NM
	{
		get
		{
			return _flagHorUNM;
		}
		set
		{
			if (_flagHorUNM != value)
			{
				_flagHorUNM = value;
				OnPropertyChanged("Flag_HOR_U_NM");
			}
		}
	}

	public ButtonState<bool> Flag_VER_L_M
	{
		get
		{
			return _flagVerLM;
		}
		set
		{
			if (_flagVerLM != value)
			{
				_flagVerLM = value;
				OnPropertyChanged("Flag_VER_L_M");
			}
		}
	}

	public ButtonState<bool> Flag_VER_L_NM
	{
		get
		{
			return _flagVerLNM;
		}
		set
		{
			if (_flagVerLNM != value)
			{
				_flagVerLNM = value;
				OnPropertyChanged("Flag_VER_L_NM");
			}
		}
	}

	public ButtonState<bool> Flag_VER_R_M
	{
		get
		{
			return _flagVerRM;
		}
		set
		{
			if (_flagVerRM != value)
			{
				_flagVerRM = value;
				OnPropertyChanged("Flag_VER_R_M");
			}
		}
	}

	public ButtonState<bool> Flag_VER_R_NM
	{
		get
		{
			return _flagVerRNM;
		}
		set
		{
			if (_flagVerRNM != value)
			{
				_flagVerRNM = value;
				OnPropertyChanged("Flag_VER_R_NM");
			}
		}
	}

	public ButtonState<bool> Group
	{
		get
		{
			return _group;
		}
		set
		{
			if (_group != value)
			{
				_group = value;
				OnPropertyChanged("Group");
			}
		}
	}

	public ButtonState<bool> Ungroup
	{
		get
		{
			return _ungroup;
		}
		set
		{
			if (_ungroup != value)
			{
				_ungroup = value;
				OnPropertyChanged("Ungroup");
			}
		}
	}

	public ButtonState<int> GroupChange
	{
		get
		{
			return _groupChange;
		}
		set
		{
			if (_groupChange != value)
			{
				_groupChange = value;
				OnPropertyChanged("GroupChange");
			}
		}
	}

	public ButtonState<float> MinLabelHeight
	{
		get
		{
			return _minLabelHeight;
		}
		set
		{
			if (_minLabelHeight != value)
			{
				_minLabelHeight = value;
				OnPropertyChanged("MinLabelHeight");
			}
		}
	}

	/// <summary>
	/// The setter compares ButtonState instances only. A new list placed in Value by
	/// UpdateButtonState does not pass through here.
	/// </summary>
	public ButtonState<List<int>> LabelIndex
	{
		get
		{
			return _labelIndex;
		}
		set
		{
			if (_labelIndex != value)
			{
				_labelIndex = value;
				OnPropertyChanged("LabelIndex");
			}
		}
	}

	public ButtonState<float> LabelHeight
	{
		get
		{
			return _labelHeight;
		}
		set
		{
			if (_labelHeight != value)
			{
				_labelHeight = value;
				OnPropertyChanged("LabelHeight");
			}
		}
	}

	public ButtonState<bool> DynamicHeight
	{
		get
		{
			return _dynamicHeight;
		}
		set
		{
			if (_dynamicHeight != value)
			{
				_dynamicHeight = value;
				OnPropertyChanged("DynamicHeight");
			}
		}
	}

	public ButtonState<bool> Wiremarker
	{
		get
		{
			return _wiremarker;
		}
		set
		{
			if (_wiremarker != value)
			{
				_wiremarker = value;
				OnPropertyChanged("Wiremarker");
			}
		}
	}

	public ButtonState<bool> Undo
	{
		get
		{
			return _undo;
		}
		set
		{
			if (_undo != value)
			{
				_undo = value;
				OnPropertyChanged("Undo");
			}
		}
	}

	public ButtonState<bool> Redo
	{
		get
		{
			return _redo;
		}
		set
		{
			if (_redo != value)
			{
				_redo = value;
				OnPropertyChanged("Redo");
			}
		}
	}

	public ButtonState<string> HorizontalSpacingInc
	{
		get
		{
			return _horizontalSpacingInc;
		}
		set
		{
			if (_horizontalSpacingInc != value)
			{
				_horizontalSpacingInc = value;
				OnPropertyChanged("HorizontalSpacingInc");
			}
		}
	}

	public ButtonState<string> HorizontalSpacingDec
	{
		get
		{
			return _horizontalSpacingDec;
		}
		set
		{
			if (_horizontalSpacingDec != value)
			{
				_horizontalSpacingDec = value;
				OnPropertyChanged("HorizontalSpacingDec");
			}
		}
	}

	public ButtonState<bool> HorizontalSpacingNormal
	{
		get
		{
			return _horizontalSpacingNormal;
		}
		set
		{
			if (_horizontalSpacingNormal != value)
			{
				_horizontalSpacingNormal = value;
				OnPropertyChanged("HorizontalSpacingNormal");
			}
		}
	}

	public ButtonState<bool> VerticalSpacingInc
	{
		get
		{
			return _verticalSpacingInc;
		}
		set
		{
			if (_verticalSpacingInc != value)
			{
				_verticalSpacingInc = value;
				OnPropertyChanged("VerticalSpacingInc");
			}
		}
	}

	public ButtonState<bool> VerticalSpacingDec
	{
		get
		{
			return _verticalSpacingDec;
		}
		set
		{
			if (_verticalSpacingDec != value)
			{
				_verticalSpacingDec = value;
				OnPropertyChanged("VerticalSpacingDec");
			}
		}
	}

	public ButtonState<bool> VerticalSpacingNormal
	{
		get
		{
			return _verticalSpacingNormal;
		}
		set
		{
			if (_verticalSpacingNormal != value)
			{
				_verticalSpacingNormal = value;
				OnPropertyChanged("VerticalSpacingNormal");
			}
		}
	}

	public ButtonState<bool> HasSeries
	{
		get
		{
			return _hasSeries;
		}
		set
		{
			if (_hasSeries != value)
			{
				_hasSeries = value;
				OnPropertyChanged("HasSeries");
			}
		}
	}

	public ButtonState<bool> HasGrpBackSide
	{
		get
		{
			return _hasGrpBackSide;
		}
		set
		{
			if (_hasGrpBackSide != value)
			{
				_hasGrpBackSide = value;
				OnPropertyChanged("HasGrpBackSide");
			}
		}
	}

	public ButtonState<string> DeleteCrossTableSeries
	{
		get
		{
			return _deleteCrossTableSeries;
		}
		set
		{
			if (_deleteCrossTableSeries != value)
			{
				_deleteCrossTableSeries = value;
				OnPropertyChanged("DeleteCrossTableSeries");
			}
		}
	}

	public ButtonState<bool> SeriesAcrossTablesInsert
	{
		get
		{
			return _seriesAcrossTablesInsert;
		}
		set
		{
			if (_seriesAcrossTablesInsert != value)
			{
				_seriesAcrossTablesInsert = value;
				OnPropertyChanged("SeriesAcrossTablesInsert");
			}
		}
	}

	public ButtonState<bool> HasCrossSeries
	{
		get
		{
			return _hasCrossSeries;
		}
		set
		{
			if (_hasCrossSeries != value)
			{
				_hasCrossSeries = value;
				OnPropertyChanged("HasCrossSeries");
			}
		}
	}

	public ButtonState<bool> HasCellsWithSeries
	{
		get
		{
			return _hasCellsWithSeries;
		}
		set
		{
			if (_hasCellsWithSeries != value)
			{
				_hasCellsWithSeries = value;
				OnPropertyChanged("HasCellsWithSeries");
			}
		}
	}

	public ButtonState<bool> FirstLabel
	{
		get
		{
			return _firstLabel;
		}
		set
		{
			if (_firstLabel != value)
			{
				_firstLabel = value;
				OnPropertyChanged("FirstLabel");
			}
		}
	}

	public ButtonState<bool> PreviousLabel
	{
		get
		{
			return _previousLabel;
		}
		set
		{
			if (_previousLabel != value)
			{
				_previousLabel = value;
				OnPropertyChanged("PreviousLabel");
			}
		}
	}

	public ButtonState<bool> NextLabel
	{
		get
		{
			return _nextLabel;
		}
		set
		{
			if (_nextLabel != value)
			{
				_nextLabel = value;
				OnPropertyChanged("NextLabel");
			}
		}
	}

	public ButtonState<bool> LastLabel
	{
		get
		{
			return _lastLabel;
		}
		set
		{
			if (_lastLabel != value)
			{
				_lastLabel = value;
				OnPropertyChanged("LastLabel");
			}
		}
	}

	public ButtonState<bool> FirstPage
	{
		get
		{
			return _firstPage;
		}
		set
		{
			if (_firstPage != value)
			{
				_firstPage = value;
				OnPropertyChanged("FirstPage");
			}
		}
	}

	public ButtonState<bool> PreviousPage
	{
		get
		{
			return _previousPage;
		}
		set
		{
			if (_previousPage != value)
			{
				_previousPage = value;
				OnPropertyChanged("PreviousPage");
			}
		}
	}

	public ButtonState<bool> NextPage
	{
		get
		{
			return _nextPage;
		}
		set
		{
			if (_nextPage != value)
			{
				_nextPage = value;
				OnPropertyChanged("NextPage");
			}
		}
	}

	public ButtonState<bool> LastPage
	{
		get
		{
			return _lastPage;
		}
		set
		{
			if (_lastPage != value)
			{
				_lastPage = value;
				OnPropertyChanged("LastPage");
			}
		}
	}

	public ButtonState<string> IncUiUnits
	{
		get
		{
			return _incUiUnits;
		}
		set
		{
			if (_incUiUnits != value)
			{
				_incUiUnits = value;
				OnPropertyChanged("IncUiUnits");
			}
		}
	}

	public ButtonState<string> MMUiUnits
	{
		get
		{
			return _mmUiUnits;
		}
		set
		{
			if (_mmUiUnits != value)
			{
				_mmUiUnits = value;
				OnPropertyChanged("MMUiUnits");
			}
		}
	}

	public ButtonState<bool> Copy
	{
		get
		{
			return _copy;
		}
		set
		{
			if (_copy != value)
			{
				_copy = value;
				OnPropertyChanged("Copy");
			}
		}
	}

	public ButtonState<bool> Paste
	{
		get
		{
			return _paste;
		}
		set
		{
			if (_paste != value)
			{
				_paste = value;
				OnPropertyChanged("Paste");
			}
		}
	}

	public ButtonState<bool> Cut
	{
		get
		{
			return _cut;
		}
		set
		{
			if (_cut != value)
			{
				_cut = value;
				OnPropertyChanged("Cut");
			}
		}
	}

	public ButtonState<bool> Rotate0View
	{
		get
		{
			return _rotate0View;
		}
		set
		{
			if (_rotate0View != value)
			{
				_rotate0View = value;
				OnPropertyChanged("Rotate0View");
			}
		}
	}

	public ButtonState<bool> Rotate90View
	{
		get
		{
			return _rotate90View;
		}
		set
		{
			if (_rotate90View != value)
			{
				_rotate90View = value;
				OnPropertyChanged("Rotate90View");
			}
		}
	}

	public ButtonState<bool> Rotate180View
	{
		get
		{
			return _rotate180View;
		}
		set
		{
			if (_rotate180View != value)
			{
				_rotate180View = value;
				OnPropertyChanged("Rotate180View");
			}
		}
	}

	public ButtonState<bool> Rotate270View
	{
		get
		{
			return _rotate270View;
		}
		set
		{
			if (_rotate270View != value)
			{
				_rotate270View = value;
				OnPropertyChanged("Rotate270View");
			}
		}
	}

	public ButtonState<int> Zoom
	{
		get
		{
			return _zoom;
		}
		set
		{
			if (_zoom != value)
			{
				_zoom = value;
				OnPropertyChanged("Zoom");
			}
		}
	}

	public ButtonState<bool> Separate
	{
		get
		{
			return _separate;
		}
		set
		{
			if (_separate != value)
			{
				_separate = value;
				OnPropertyChanged("Separate");
			}
		}
	}

	/// <summary>
	/// Private, yet it still calls OnPropertyChanged. During construction no handler can be
	/// subscribed yet, so that call reaches no one.
	/// </summary>
	private LabelEditorViewModel LabelEditorViewModel
	{
		get
		{
			return _labelEditorViewModel;
		}
		set
		{
			if (_labelEditorViewModel != value)
			{
				_labelEditorViewModel = value;
				OnPropertyChanged("LabelEditorViewModel");
			}
		}
	}

	/// <summary>
	/// Every button is created here so that Shout and the Update methods never meet a null
	/// ButtonState. The print toggles receive localized on and off captions. For two-sided printing
	/// and same-content, those captions are the TwoSidedOnOff and TwoSideLegendContent format
	/// strings filled with On/Off and Same/Different.
	/// </summary>
	public EditorState(LabelEditorViewModel labelEditorViewModel)
	{
		// Stored before the buttons are created. Nothing in the constructor reads it, but every
		// later state update and forwarding call does.
		LabelEditorViewModel = labelEditorViewModel;
		// Each assignment goes through its property setter, which replaces the null field and
		// calls OnPropertyChanged. That call finds no handlers this early.
		Bold = new ButtonState<bool>();
		Italic = new ButtonState<bool>();
		Strikethrough = new ButtonState<bool>();
		Underline = new ButtonState<bool>();
		Subscript = new ButtonState<bool>();
		Superscript = new ButtonState<bool>();
		VAlignTop = new ButtonState<bool>();
		VAlignMiddle = new ButtonState<bool>();
		VAlignBottom = new ButtonState<bool>();
		HAlignLeft = new ButtonState<bool>();
		HAlignCenter = new ButtonState<bool>();
		HAlignRight = new ButtonState<bool>();
		SelectAll = new ButtonState<bool>();
		TextSwap = new ButtonState<bool>();
		TextSwapNewLabels = new ButtonState<bool>();
		Autosize = new ButtonState<bool>();
		TwoSidedPrinting = new ButtonState<bool>(string.Format(BrilaRix.Resources.Localization.Controls.Resources.TwoSidedOnOff, BrilaRix.Resources.Localization.Controls.Resources.On), string.Format(BrilaRix.Resources.Localization.Controls.Resources.TwoSidedOnOff, BrilaRix.Resources.Localization.Controls.Resources.Off));
		// InvertPrint and PrintOrderDisplay take their two captions straight from resources, with
		// no format string applied.
		InvertPrint = new ButtonState<bool>(BrilaRix.Resources.Localization.Controls.Resources.Inverted, BrilaRix.Resources.Localization.Controls.Resources.Normal);
		PrintOrderDisplay = new ButtonState<bool>(BrilaRix.Resources.Localization.Controls.Resources.PrintMode, BrilaRix.Resources.Localization.Controls.Resources.Edit);
		SameContent = new ButtonState<bool>(string.Format(BrilaRix.Resources.Localization.Controls.Resources.TwoSideLegendContent, BrilaRix.Resources.Localization.Controls.Resources.Same), string.Format(BrilaRix.Resources.Localization.Controls.Resources.TwoSideLegendContent, BrilaRix.Resources.Localization.Controls.Resources.Different));
		Autostretch = new ButtonState<bool>();
		ClearTextFormat = new ButtonState<string>();
		Autofit = new ButtonState<string>();
		IncFont = new ButtonState<string>();
		DecFont = new ButtonState<string>();
		FontSize = new ButtonState<float?>();
		FontFamily = new ButtonState<string>();
		FontColor = new ButtonState<string>();
		BackgroundColor = new ButtonState<string>();
		InsertLabels = new ButtonState<bool>();
		DeleteLabels = new ButtonState<bool>();
		DeleteButton = new ButtonState<bool>();
		WordWrap = new ButtonState<string>();
		WrapWordOption = new ButtonState<bool>();
		WrapCharOption = new ButtonState<bool>();
		WrapNoneOption = new ButtonState<bool>();
		TextDirection = new ButtonState<bool>();
		CellCnt = new ButtonState<int>();
		ObjectSelection = new ButtonState<ObjectSelection>();
		Ruler = new ButtonState<bool>();
		SeriesInsert = new ButtonState<object>();
		SeriesChange = new ButtonState<object>();
		SeriesDataChange = new ButtonState<string>();
		DrawShape = new ButtonState<object>();
		RotateDoc = new ButtonState<int>();
		SetRowHeight = new ButtonState<float>();
		SetColumnWidth = new ButtonState<float>();
		InsertRow = new ButtonState<bool>();
		InsertColumn = new ButtonState<bool>();
		DeleteRows = new ButtonState<object>();
		DeleteColumns = new ButtonState<object>();
		MergeCells = new ButtonState<bool>();
		SplitCells = new ButtonState<bool>();
		AutoFitObject = new ButtonState<bool>();
		LockUnlock = new ButtonState<LockItem>();
		EditShape = new ButtonState<BrilaRix.Model.LabelNs.ContentItem>();
		DataImport = new ButtonState<Format>();
		SetMargins = new ButtonState<Margins>();
		ObjectAlign = new ButtonState<object>();
		ObjectOrderingUp = new ButtonState<object>();
		ObjectOrderingDown = new ButtonState<object>();
		BorderLabel = new ButtonState<BorderState>();
		ObjectLockMode = new ButtonState<EditLockMode>();
		LabelLockMode = new ButtonState<EditLockMode>();
		Flag = new ButtonState<string>();
		Flag_HOR_B_M = new ButtonState<bool>();
		Flag_HOR_B_NM = new ButtonState<bool>();
		Flag_HOR_U_M = new ButtonState<bool>();
		Flag_HOR_U_NM = new ButtonState<bool>();
		Flag_VER_L_M = new ButtonState<bool>();
		Flag_VER_L_NM = new ButtonState<bool>();
		Flag_VER_R_M = new ButtonState<bool>();
		Flag_VER_R_NM = new ButtonState<bool>();
		Group = new ButtonState<bool>();
		Ungroup = new ButtonState<bool>();
		GroupChange = new ButtonState<int>();
		MinLabelHeight = new ButtonState<float>();
		EnableSnapping = new ButtonState<bool>();
		LabelIndex = new ButtonState<List<int>>();
		LabelHeight = new ButtonState<float>();
		DynamicHeight = new ButtonState<bool>();
		Wiremarker = new ButtonState<bool>();
		Undo = new ButtonState<bool>();
		Redo = new ButtonState<bool>();
		HasSeries = new ButtonState<bool>();
		HasGrpBackSide = new ButtonState<bool>();
		HorizontalSpacingInc = new ButtonState<string>();
		HorizontalSpacingDec = new ButtonState<string>();
		HorizontalSpacingNormal = new ButtonState<bool>();
		VerticalSpacingInc = new ButtonState<bool>();
		VerticalSpacingDec = new ButtonState<bool>();
		VerticalSpacingNormal = new ButtonState<bool>();
		DeleteCrossTableSeries = new ButtonState<string>();
		SeriesAcrossTablesInsert = new ButtonState<bool>();
		HasCrossSeries = new ButtonState<bool>();
		FirstLabel = new ButtonState<bool>();
		PreviousLabel = new ButtonState<bool>();
		NextLabel = new ButtonState<bool>();
		LastLabel = new ButtonState<bool>();
		FirstPage = new ButtonState<bool>();
		PreviousPage = new ButtonState<bool>();
		NextPage = new ButtonState<bool>();
		LastPage = new ButtonState<bool>();
		IncUiUnits = new ButtonState<string>();
		MMUiUnits = new ButtonState<string>();
		Copy = new ButtonState<bool>();
		Cut = new ButtonState<bool>();
		Paste = new ButtonState<bool>();
		Zoom = new ButtonState<int>();
		Separate = new ButtonState<bool>();
		Rotate0View = new ButtonState<bool>();
		Rotate90View = new ButtonState<bool>();
		Rotate180View = new ButtonState<bool>();
		Rotate270View = new ButtonState<bool>();
		// Placed last. The order of creation has no effect, because no setter here reads another
		// button.
		HasCellsWithSeries = new ButtonState<bool>();
	}

	public void ComponentInitCompleted()
	{
		// Forwards unchanged to the view model. No state held by this class changes.
		LabelEditorViewModel.ComponentInitCompleted();
	}

	/// <summary>
	/// Any model change from the editor marks the document dirty. Nothing here sets it back to
	/// false.
	/// </summary>
	public void ModelChanged()
	{
		IsDirty = true;
	}

	public void PostCopyAction()
	{
		// Forwarded with no arguments. Any work after a copy happens in the view model.
		LabelEditorViewModel.PostCopyAction();
	}

	public void PrePasteAction()
	{
		// Like the copy hook, this forwards unchanged and touches no button state.
		LabelEditorViewModel.PrePasteAction();
	}

	/// <summary>
	/// Entry point for a full state report from the embedded editor. The state is a JSON object
	/// keyed by button name, and each entry has "enabled" and optionally "value". When no document
	/// is selected, nothing is updated and only ProcessingStates is toggled.
	/// </summary>
	public void Shout(string state)
	{
		// ProcessingStates is true only while this method applies editor state.
		ProcessingStates = true;
		// When this check fails, every button keeps its last state, including the derived ones
		// computed further down.
		if (LabelEditorViewModel.SelectedDocument != null)
		{
			// Each call below reparses the whole state string. A key absent from the JSON leaves
			// that button exactly as it was.
			UpdateButtonState(state, "bold", Bold);
			UpdateButtonState(state, "italic", Italic);
			UpdateButtonState(state, "underline", Underline);
			UpdateButtonState(state, "strikethrough", Strikethrough);
			UpdateButtonState(state, "subscript", Subscript);
			UpdateButtonState(state, "superscript", Superscript);
			UpdateButtonState(state, "autosize", Autosize);
			UpdateButtonState(state, "twoSidedPrint", TwoSidedPrinting);
			UpdateButtonState(state, "invertPrint", InvertPrint);
			UpdateButtonState(state, "printOrderDisplay", PrintOrderDisplay);
			UpdateButtonState(state, "sameContent", SameContent);
			UpdateButtonState(state, "autostretch", Autostretch);
			UpdateButtonState(state, "autofit", Autofit);
			UpdateButtonState(state, "clearTextFormat", ClearTextFormat);
			UpdateButtonState(state, "incFont", IncFont);
			UpdateButtonState(state, "decFont", DecFont);
			// The editor keys are the singular "deleteLabel" and "insertLabel", while the
			// properties use plural names.
			UpdateButtonState(state, "deleteLabel", DeleteLabels);
			UpdateButtonState(state, "insertLabel", InsertLabels);
			// The key "direction" fills TextDirection.
			UpdateButtonState(state, "direction", TextDirection);
			UpdateButtonState(state, "cellCnt", CellCnt);
			UpdateButtonState(state, "objectSelection", ObjectSelection);
			UpdateButtonState(state, "wordWrap", WordWrap);
			// Runs after the "wordWrap" button update and reads that same entry again to choose
			// one of the three wrap option toggles.
			UpdateWrapState(state);
			// Both of these helpers also push the fresh value into the view model, unlike the
			// plain button updates around them.
			UpdateFontSizeState(state, "fontSize", FontSize);
			UpdateFontFamilyState(state, "fontFamily", FontFamily);
			UpdateButtonState(state, "backgroundColor", BackgroundColor);
			UpdateButtonState(state, "color", FontColor);
			UpdateButtonState(state, "ruler", Ruler);
			UpdateButtonState(state, "seriesInsert", SeriesInsert);
			UpdateButtonState(state, "seriesChange", SeriesChange);
			// Must come after both series buttons are updated, because it combines their fresh
			// IsEnabled values.
			IsSeriesEnabled = SeriesInsert.IsEnabled || SeriesChange.IsEnabled;
			UpdateButtonState(state, "seriesDataChange", SeriesDataChange);
			UpdateButtonState(state, "drawShape", DrawShape);
			UpdateButtonState(state, "rotateDoc", RotateDoc);
			UpdateButtonState(state, "setRowHeight", SetRowHeight);
			UpdateButtonState(state, "setColumnWidth", SetColumnWidth);
			// Called once with isRow true and once with false, after both size buttons above
			// already hold their new values.
			UpdateUIVariable(isRow: true);
			UpdateUIVariable(isRow: false);
			UpdateButtonState(state, "insertRow", InsertRow);
			UpdateButtonState(state, "insertColumn", InsertColumn);
			UpdateButtonState(state, "deleteRows", DeleteRows);
			UpdateButtonState(state, "deleteColumns", DeleteColumns);
			UpdateButtonState(state, "mergeCells", MergeCells);
			UpdateButtonState(state, "splitCells", SplitCells);
			UpdateButtonState(state, "autoFitObject", AutoFitObject);
			UpdateButtonState(state, "lockUnlock", LockUnlock);
			UpdateButtonState(state, "editShape", EditShape);
			UpdateButtonState(state, "dataImport", DataImport);
			// This override has to follow the "dataImport" update, which would otherwise overwrite
			// it. Import stays enabled whenever the series data type is this exact text box type
			// name, whatever the editor reported.
			if (SeriesDataChange.Value == "PND.esm.model.data.label.TextboxItem")
			{
				DataImport.IsEnabled = true;
			}
			UpdateButtonState(state, "setMargins", SetMargins);
			UpdateButtonState(state, "objectAlign", ObjectAlign);
			UpdateButtonState(state, "objectOrderingUp", ObjectOrderingUp);
			UpdateButtonState(state, "objectOrderingDown", ObjectOrderingDown);
			UpdateButtonState(state, "borderLabel", BorderLabel);
			UpdateButtonState(state, "objectLockMode", ObjectLockMode);
			UpdateButtonState(state, "labelLockMode", LabelLockMode);
			UpdateButtonState(state, "ungroup", Ungroup);
			// This is only a fallback. The "group" update further down replaces it whenever the
			// state carries group.enabled.
			Group.IsEnabled = !Ungroup.IsEnabled;
			UpdateButtonState(state, "groupChange", GroupChange);
			UpdateButtonState(state, "minLabelHeight", MinLabelHeight);
			// UpdateFlagState then parses the same "flag" entry itself to set the eight flag
			// toggles.
			UpdateButtonState(state, "flag", Flag);
			UpdateFlagState(state);
			// Both alignment helpers read their entries directly. The "textAlign" entry needs an
			// "enabled" flag, and the "verticalAlign" entry must exist.
			UpdateTextAlign(state);
			UpdateVerticalAlign(state);
			UpdateButtonState(state, "enableSnapping", EnableSnapping);
			UpdateButtonState(state, "dynamicHeight", DynamicHeight);
			// The editor key here is "wireMarker", with a capital M.
			UpdateButtonState(state, "wireMarker", Wiremarker);
			// The label height comes from the "setLabelHeight" key.
			UpdateButtonState(state, "setLabelHeight", LabelHeight);
			UpdateButtonState(state, "selectAll", SelectAll);
			UpdateButtonState(state, "textSwap", TextSwap);
			UpdateButtonState(state, "textSwapNewLabels", TextSwapNewLabels);
			UpdateButtonState(state, "undo", Undo);
			UpdateButtonState(state, "redo", Redo);
			// RowColumnChanged is raised here, before the remaining buttons below have been
			// updated.
			UpdateRowColumns(state);
			UpdateButtonState(state, "horizontalSpacingInc", HorizontalSpacingInc);
			UpdateButtonState(state, "horizontalSpacingDec", HorizontalSpacingDec);
			UpdateButtonState(state, "horizontalSpacingNormal", HorizontalSpacingNormal);
			UpdateButtonState(state, "verticalSpacingInc", VerticalSpacingInc);
			UpdateButtonState(state, "verticalSpacingDec", VerticalSpacingDec);
			UpdateButtonState(state, "verticalSpacingNormal", VerticalSpacingNormal);
			UpdateButtonState(state, "deleteCrossTableSeries", DeleteCrossTableSeries);
			UpdateButtonState(state, "seriesAcrossTablesInsert", SeriesAcrossTablesInsert);
			UpdateButtonState(state, "hasCrossSeries", HasCrossSeries);
			// Placed after the Ungroup fallback so that, when present, the editor's own group flag
			// has the final say.
			UpdateButtonState(state, "group", Group);
			UpdateButtonState(state, "hasSeries", HasSeries);
			UpdateButtonState(state, "hasGrpBackSide", HasGrpBackSide);
			UpdateButtonState(state, "firstLabel", FirstLabel);
			UpdateButtonState(state, "previousLabel", PreviousLabel);
			UpdateButtonState(state, "nextLabel", NextLabel);
			UpdateButtonState(state, "lastLabel", LastLabel);
			UpdateButtonState(state, "firstPage", FirstPage);
			UpdateButtonState(state, "previousPage", PreviousPage);
			UpdateButtonState(state, "nextPage", NextPage);
			UpdateButtonState(state, "lastPage", LastPage);
			UpdateButtonState(state, "incUiUnits", IncUiUnits);
			UpdateButtonState(state, "mmUiUnits", MMUiUnits);
			UpdateButtonState(state, "copy", Copy);
			UpdateButtonState(state, "cut", Cut);
			UpdateButtonState(state, "paste", Paste);
			UpdateButtonState(state, "hasCellsWithSeries", HasCellsWithSeries);
			// A zoom of 0 is stored in the button but not passed to the view model, which keeps
			// its previous zoom.
			UpdateZoomState(state, "zoom", Zoom);
			// The "breakSeries" key fills the Separate button.
			UpdateButtonState(state, "breakSeries", Separate);
			// Depends on SelectedDocument, which the check above ensures is not null.
			UpdateRotateView(state);
			// Must stay after both DeleteLabels and DeleteCrossTableSeries are updated. The shared
			// delete button is enabled if either of them is.
			DeleteButton.IsEnabled = DeleteLabels.IsEnabled || DeleteCrossTableSeries.IsEnabled;
		}
		ProcessingStates = false;
	}

	/// <summary>
	/// Refreshes LabelIndex and then always raises RowColumnChanged, even when the index did not
	/// change. The value passed on may be null if the state had no usable "labelIndex" value.
	/// </summary>
	public void UpdateRowColumns(string state)
	{
		// Runs the generic update, so a list arrives only when "labelIndex" holds a JSON array of
		// ints.
		UpdateButtonState(state, "labelIndex", LabelIndex);
		// With no subscriber, the call does nothing beyond refreshing LabelIndex.
		if (this.RowColumnChanged != null)
		{
			this.RowColumnChanged(this, new RowColumnChangedEventArgs
			{
				LabelIndex = LabelIndex.Value
			});
		}
	}

	private void UpdateZoomState(string state, string btnName, ButtonState<int> buttonState)
	{
		// The check below reads Zoom rather than the buttonState argument. Shout passes Zoom, so
		// both refer to the same object.
		UpdateButtonState(state, btnName, buttonState);
		// Example: a zoom value of 150 sets ZoomTrackerValue to 150. A null value becomes 0 and is
		// not forwarded. A missing entry keeps the old Zoom, which is forwarded again if it is
		// non-zero.
		if (Zoom.Value != 0)
		{
			LabelEditorViewModel.ZoomTrackerValue = Zoom.Value;
		}
	}

	private void UpdateFontFamilyState(string state, string btnName, ButtonState<string> buttonState)
	{
		// As in the zoom helper, the code below works on the FontFamily property rather than the
		// buttonState argument.
		UpdateButtonState(state, btnName, buttonState);
		// Strips one pair of single quotes that wrap the family name, so 'Times New Roman' becomes
		// Times New Roman. A name without quotes on both ends is passed on unchanged.
		if (!string.IsNullOrEmpty(FontFamily.Value) && FontFamily.Value[0] == '\'' && FontFamily.Value[FontFamily.Value.Length - 1] == '\'')
		{
			FontFamily.Value = FontFamily.Value.Substring(1, FontFamily.Value.Length - 2);
		}
		// Always forwarded, including null when the state had no font family value.
		LabelEditorViewModel.FontFamily = FontFamily.Value;
	}

	private void UpdateFontSizeState(string state, string btnName, ButtonState<float?> buttonState)
	{
		// Example: a value of 10.5 reaches the view model as 10.5, and a JSON null arrives there
		// as null.
		UpdateButtonState(state, btnName, buttonState);
		// Forwarded as a nullable value. Null means the state gave no single size.
		LabelEditorViewModel.FontSize = FontSize.Value;
	}

	/// <summary>
	/// Copies one entry of the editor's state JSON into a button. If the entry or its "enabled"
	/// flag is missing, the method returns early and the button keeps its previous state. When
	/// "enabled" is present, Value is always overwritten. A missing or null "value", an unsupported
	/// shape or any parse error leaves Value at default(T), not at the old value. The optional
	/// parameter t is not read.
	/// </summary>
	private void UpdateButtonState<T>(string state, string btnName, ButtonState<T> buttonState, T t = default(T))
	{
		// Each JObject.Parse call parses the whole state string again. Invalid JSON throws here,
		// before the try block below, so the error reaches the caller of Shout.
		if (JObject.Parse(state) == null || JObject.Parse(state)[btnName] == null || JObject.Parse(state)[btnName]["enabled"] == null)
		{
			// Returning here skips both writes at the end, so IsEnabled and Value keep whatever
			// the previous state set.
			return;
		}
		// Read outside the try block, so an enabled value that cannot be converted to bool is not
		// absorbed by the catch below.
		bool enabled = JObject.Parse(state)[btnName]["enabled"].Value<bool>();
		buttonState.IsEnabled = enabled;
		// Stays default(T) unless one branch below succeeds. That is false for bool, 0 for int,
		// and null for reference and nullable types.
		T val = default(T);
		try
		{
			// A "value" token that is present but holds JSON null is treated the same as no value
			// at all.
			JToken jToken = JObject.Parse(state)[btnName];
			if (jToken["value"] != null && !JTokenType.Null.Equals(jToken["value"].Type))
			{
				// RuntimeEntity types are rebuilt from the value's JSON text by the project's own
				// serializer rather than by JToken.Value<T>().
				if (typeof(RuntimeEntity).IsAssignableFrom(typeof(T)))
				{
					string json = JObject.Parse(state)[btnName]["value"].Value<object>().ToString();
					val = _brilaRixSerializer.Deserialize<T>(json);
				}
				else
				{
					JToken jToken2 = JObject.Parse(state)[btnName]["value"];
					// Arrays are only read when T's first generic argument is int, for example
					// List<int> for LabelIndex. Any other array leaves val at default(T).
					if (jToken2 is JArray jArray)
					{
						// For a non-generic T, GetGenericArguments returns an empty array.
						// Indexing it throws, and the catch below absorbs that.
						if (typeof(T).GetGenericArguments()[0] == typeof(int))
						{
							// For example, [0, 3] becomes a List<int> with 0 and 3.
							val = (T)(object)jArray.Values<int>().ToList();
						}
					}
					else
					{
						// A value that cannot be converted to T throws, and the empty catch below
						// turns that into default(T).
						val = jToken2.Value<T>();
					}
				}
			}
		}
		catch (Exception)
		{
		}
		// IsEnabled is set again together with Value, so both reflect this same state entry.
		buttonState.IsEnabled = enabled;
		// Example: {"bold":{"enabled":true}} sets Bold.IsEnabled to true and Bold.Value to false,
		// because no value was sent.
		buttonState.Value = val;
	}

	/// <summary>
	/// Turns the single "flag" string into the eight flag toggles. All are cleared first, so at
	/// most one is true. A null, missing or unknown flag leaves all eight false. The state is
	/// expected to contain a "flag" entry.
	/// </summary>
	private void UpdateFlagState(string state)
	{
		// Only Value is changed. The IsEnabled flags of the eight toggles are never set in this
		// class.
		Flag_HOR_B_M.Value = false;
		Flag_HOR_B_NM.Value = false;
		Flag_HOR_U_M.Value = false;
		Flag_HOR_U_NM.Value = false;
		Flag_VER_L_M.Value = false;
		Flag_VER_L_NM.Value = false;
		Flag_VER_R_M.Value = false;
		Flag_VER_R_NM.Value = false;
		JToken jToken = JObject.Parse(state)["flag"];
		if (jToken["value"] != null && !JTokenType.Null.Equals(jToken["value"].Type))
		{
			// Matching is exact and case-sensitive, so "hor_b_m" or " HOR_B_M" matches no case and
			// leaves all eight toggles false.
			switch (jToken["value"].Value<string>())
			{
			case "HOR_B_M":
				Flag_HOR_B_M.Value = true;
				break;
			case "HOR_B_NM":
				Flag_HOR_B_NM.Value = true;
				break;
			case "HOR_U_M":
				Flag_HOR_U_M.Value = true;
				break;
			case "HOR_U_NM":
				Flag_HOR_U_NM.Value = true;
				break;
			case "VER_L_M":
				Flag_VER_L_M.Value = true;
				break;
			case "VER_L_NM":
				Flag_VER_L_NM.Value = true;
				break;
			case "VER_R_M":
				Flag_VER_R_M.Value = true;
				break;
			case "VER_R_NM":
				Flag_VER_R_NM.Value = true;
				break;
			}
		}
	}

	/// <summary>
	/// Maps the "wordWrap" string onto three exclusive toggles. "word" and "char" select their
	/// option, and any other non-null text selects none. A null or missing value leaves the
	/// previous toggles as they were. The state is expected to contain a "wordWrap" entry.
	/// </summary>
	private void UpdateWrapState(string state)
	{
		JObject.Parse(state)["wordWrap"]["enabled"].Value<bool>();
		JToken jToken = JObject.Parse(state)["wordWrap"];
		if (jToken["value"] != null && !JTokenType.Null.Equals(jToken["value"].Type))
		{
			// Value<string>() also turns a JSON number or boolean into text. A numeric value such
			// as 0 therefore falls through to the none option.
			string text = jToken["value"].Value<string>();
			WrapWordOption.Value = false;
			WrapCharOption.Value = false;
			WrapNoneOption.Value = false;
			// Example: "word" sets WrapWordOption, "char" sets WrapCharOption, and "none" or an
			// empty string sets WrapNoneOption.
			if ("word".Equals(text))
			{
				WrapWordOption.Value = true;
			}
			else if ("char".Equals(text))
			{
				WrapCharOption.Value = true;
			}
			else
			{
				WrapNoneOption.Value = true;
			}
		}
	}

	/// <summary>
	/// One "textAlign" flag enables or disables all three horizontal buttons together. Any value
	/// other than "center" or "right" selects left. A null or missing value keeps the previous
	/// selection.
	/// </summary>
	private void UpdateTextAlign(string state)
	{
		// The chained assignment writes one enabled flag to the right, center and left buttons, in
		// that order.
		bool enabled = (HAlignLeft.IsEnabled = (HAlignCenter.IsEnabled = (HAlignRight.IsEnabled = JObject.Parse(state)["textAlign"]["enabled"].Value<bool>())));
		JToken jToken = JObject.Parse(state)["textAlign"];
		if (jToken["value"] != null && !JTokenType.Null.Equals(jToken["value"].Type))
		{
			string align = jToken["value"].Value<string>();
			HAlignLeft.Value = false;
			HAlignCenter.Value = false;
			HAlignRight.Value = false;
			// Example: "justify" or "start" matches neither test and selects left.
			if ("center".Equals(align))
			{
				HAlignCenter.Value = true;
			}
			else if ("right".Equals(align))
			{
				HAlignRight.Value = true;
			}
			else
			{
				HAlignLeft.Value = true;
			}
		}
	}

	/// <summary>
	/// A missing "enabled" here disables the vertical buttons instead of throwing. The
	/// "verticalAlign" entry itself must still exist. Any value other than "middle" or "bottom"
	/// selects top.
	/// </summary>
	private void UpdateVerticalAlign(string state)
	{
		// If the "verticalAlign" entry itself is absent, this lookup indexes null and fails before
		// any button changes.
		JToken jToken = JObject.Parse(state)["verticalAlign"]["enabled"];
		bool enabled = jToken != null && jToken.Value<bool>();
		VAlignTop.IsEnabled = enabled;
		VAlignMiddle.IsEnabled = enabled;
		VAlignBottom.IsEnabled = enabled;
		JToken jToken2 = JObject.Parse(state)["verticalAlign"];
		if (jToken2["value"] != null && !JTokenType.Null.Equals(jToken2["value"].Type))
		{
			string align = jToken2["value"].Value<string>();
			VAlignTop.Value = false;
			VAlignMiddle.Value = false;
			// Example: "baseline" selects top, because only "middle" and "bottom" are matched
			// exactly.
			VAlignBottom.Value = false;
			if ("middle".Equals(align))
			{
				VAlignMiddle.Value = true;
			}
			else if ("bottom".Equals(align))
			{
				VAlignBottom.Value = true;
			}
			else
			{
				VAlignTop.Value = true;
			}
		}
	}

	/// <summary>
	/// Only the barcode resize event is handled. Other event names, or that event with no
	/// subscriber, are ignored without deserializing the payload.
	/// </summary>
	public void NotifyEditorEvent(string eventName, string eventObject)
	{
		if (eventName == EDITOR_EVENT_NAME_BARCODE_ITEM_RESIZED && this.BarcodeItemResized != null)
		{
			BarcodeItemResizedEventArgs args = _brilaRixSerializer.Deserialize<BarcodeItemResizedEventArgs>(eventObject);
			// Handlers run synchronously on the calling thread and finish before this method
			// returns.
			this.BarcodeItemResized(this, args);
		}
	}

	/// <summary>
	/// Blocks the calling thread for 100 ms, then raises the static event once. The handlers are
	/// then cleared, so each subscription runs for at most one upload. The event is static, so it
	/// is shared by all EditorState instances.
	/// </summary>
	public void FireDocumentUploaded()
	{
		// The pause happens even when no handler is subscribed, so every call costs at least 100
		// ms.
		Thread.Sleep(100);
		if (EditorState.DocumentUploaded != null)
		{
			// Each handler runs on the calling thread, in subscription order, before the list is
			// cleared.
			EditorState.DocumentUploaded();
			// Handlers added while the event is being raised are cleared along with the rest.
			EditorState.DocumentUploaded = null;
		}
	}

	/// <summary>
	/// Disables only the button for the document's current rotation. Both 0 and 360 count as
	/// unrotated. For example, at 90 the 0, 180 and 270 buttons are enabled and 90 is disabled. The
	/// state string is not read.
	/// </summary>
	private void UpdateRotateView(string state)
	{
		// Example: at 270 only Rotate270View is disabled. At 45 all four stay enabled, because 45
		// matches none of the tests.
		int rotationAngle = LabelEditorViewModel.SelectedDocument.Format.RotationAngle;
		Rotate0View.IsEnabled = rotationAngle != 0 && rotationAngle != 360;
		Rotate90View.IsEnabled = rotationAngle != 90;
		Rotate180View.IsEnabled = rotationAngle != 180;
		Rotate270View.IsEnabled = rotationAngle != 270;
	}

	/// <summary>
	/// Lock-free subscribe and unsubscribe. The handler list is rebuilt and swapped in with
	/// CompareExchange, and the loop retries if another thread changed it in between.
	/// </summary>
	public event PropertyChangedEventHandler PropertyChanged
	{
		add
		{
			// Snapshot of the current handler list. The loop retries with whatever newer list
			// CompareExchange reports.
			PropertyChangedEventHandler propertyChangedEventHandler = this._propertyChanged;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				// Delegate.Combine builds a new list and leaves the snapshot intact, so other
				// threads never see a half-built list.
				PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
				// Stores value2 only if the field still holds the snapshot, and returns what the
				// field held. A different result means another thread changed it, so the loop runs
				// again with that newer list.
				propertyChangedEventHandler = Interlocked.CompareExchange(ref this._propertyChanged, value2, propertyChangedEventHandler2);
			}
			while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
		}
		remove
		{
			PropertyChangedEventHandler propertyChangedEventHandler = this._propertyChanged;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				// Delegate.Remove drops the last matching occurrence and returns the list
				// unchanged if value is not subscribed. Removing the only handler leaves null.
				PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
				propertyChangedEventHandler = Interlocked.CompareExchange(ref this._propertyChanged, value2, propertyChangedEventHandler2);
			}
			while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
		}
	}

	/// <summary>
	/// Reads the handler into a local first, so an unsubscribe on another thread cannot null it
	/// between the check and the call.
	/// </summary>
	public virtual void OnPropertyChanged(string propertyName)
	{
		PropertyChangedEventHandler propertyChangedEventHandler = this._propertyChanged;
		if (propertyChangedEventHandler != null)
		{
			// Handlers run synchronously, so every setter in this class returns only after its
			// listeners have finished.
			propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
