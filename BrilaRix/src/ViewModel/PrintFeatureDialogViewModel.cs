/*
 * Checks the start row and start column strings against the page layout and reports errors through
 * IDataErrorInfo. It also acts as an ICommand whose CanExecute is true only while no errors are
 * recorded. After StartRow or StartColumn changes, the POCO proxy calls the matching On…Changed
 * method. That method runs ValidateRange when PageLayout is set, and ValidateRange updates _errors
 * and raises CanExecuteChanged. OffsetRow and OffsetColumn turn the strings into integers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows.Input;

using DevExpress.Mvvm.DataAnnotations;

using BrilaRix.Model;

namespace BrilaRix.ViewModel
{
  [POCOViewModel]
  public class PrintFeatureDialogViewModel : IDataErrorInfo, ICommand
  {
    /// <summary>
    /// Maps each property name to its error text. Any entry at all disables the command.
    /// </summary>
    private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

    public Layout PageLayout { get; set; }

    public virtual string StartRow { get; set; }

    public virtual string StartColumn { get; set; }

    public bool SaveOffsets { get; set; }

    public Margins Margins { get; set; }

    public Format DocumentFormat { get; set; }

    public bool StartColumnIsEnabled { get; set; }

    /// <summary>
    /// int.Parse throws for text that is not an integer, such as "" or "2a".
    /// </summary>
    public int OffsetRow => int.Parse(StartRow, CultureInfo.InvariantCulture);

    public int OffsetColumn => int.Parse(StartColumn, CultureInfo.InvariantCulture);

    public PrintFeatureDialogViewModel()
    {
      Margins = new Margins();
      // PageLayout is still null here, so the change callbacks skip validation for these defaults.
      StartRow = "1";
      StartColumn = "1";
      StartColumnIsEnabled = true;
    }

    /// <summary>
    /// Nothing is validated while PageLayout is null. For example, with Rows = 5, StartRow "6"
    /// records "Value should be in range 1-5".
    /// </summary>
    protected void OnStartRowChanged([SuppressMessage("ReSharper", "UnusedParameter.Local")] string oldValue)
    {
      if (PageLayout != null)
      {
        ValidateRange("StartRow", StartRow, 1, PageLayout.Rows);
      }
    }

    protected void OnStartColumnChanged([SuppressMessage("ReSharper", "UnusedParameter.Local")] string oldValue)
    {
      if (PageLayout != null)
      {
        ValidateRange("StartColumn", StartColumn, 1, PageLayout.Columns);
      }
    }

    protected void ValidateRange(string propName, string value, int start, int end)
    {
      // NumberStyles.Integer allows surrounding whitespace and a sign. "-1" therefore parses but
      // fails the lower bound.
      if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int intValue) || intValue < start || intValue > end)
      {
        _errors[propName] = $"Value should be in range {start}-{end}";
      }
      else
      {
        _errors.Remove(propName);
      }

      // CanExecuteChanged is raised after every validation, whether or not the error state
      // changed.
      RaiseCanExecuteChanged();
    }

    protected void RaiseCanExecuteChanged()
    {
      if (CanExecuteChanged != null)
      {
        CanExecuteChanged(this, new EventArgs());
      }
    }

    public PrintFeatureDialogViewModel Clone()
    {
      // MemberwiseClone is shallow, so the copy shares _errors and Margins with this instance.
      return (PrintFeatureDialogViewModel)MemberwiseClone();
    }

    public string this[string columnName]
    {
      get
      {
        // Returning null signals that the column has no error, following the IDataErrorInfo
        // convention.
        return _errors.TryGetValue(columnName, out string result) ? result : null;
      }
    }

    public string Error
    {
      get
      {
        var sb = new StringBuilder();
        foreach (var keyValuePair in _errors)
        {
          // Writes one "name:message" line per error. The result is an empty string when there are
          // no errors.
          sb.Append(keyValuePair.Key).Append(":").Append(keyValuePair.Value).Append("\n");
        }

        return sb.ToString();
      }
    }

    public bool CanExecute(object parameter)
    {
      // The parameter is ignored, and only the presence of errors decides.
      return _errors.Count == 0;
    }

    public void Execute(object parameter)
    {
    }

    public event EventHandler CanExecuteChanged;
  }
}
