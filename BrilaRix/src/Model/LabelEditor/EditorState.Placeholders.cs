namespace BrilaRix.Model.LabelEditor;

public partial class EditorState
{
	private bool? _useInlinePlaceholders;

	/// <summary>
	/// Whether the selected document fills its placeholders inline (in the first label's text);
	/// null until the editor has said so.
	/// </summary>
	public bool? UseInlinePlaceholders
	{
		get
		{
			return _useInlinePlaceholders;
		}
		set
		{
			if (_useInlinePlaceholders != value)
			{
				_useInlinePlaceholders = value;
				OnPropertyChanged("UseInlinePlaceholders");
			}
		}
	}

	/// <summary>
	/// Shows the row height (isRow) or the column width that the editor reported in its input
	/// field: the field edits UI_Value, which SetRowHeight/SetColumnWidth send back as Value.
	/// </summary>
	private void UpdateUIVariable(bool isRow)
	{
		ButtonState<float> state = isRow ? SetRowHeight : SetColumnWidth;
		state.UI_Value = state.Value;
	}
}
