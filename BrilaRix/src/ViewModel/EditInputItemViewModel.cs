/*
 * Two view models edit label items through AbstractEditObjectViewModel, and each passes the
 * managed object, unit and format to the base constructor. One builds a plain-text preview of a
 * textbox item. The other tracks whether the length-restriction value can be edited: the
 * constructor works it out once, and ChangeRestrictionLengthType recomputes it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Runtime;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.DataAnnotations;
using System.Windows;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class EditTextboxItemViewModel : AbstractEditObjectViewModel<BrilaRix.Model.LabelNs.TextboxItem>
    {
        public virtual String Preview { get; set; }

        public EditTextboxItemViewModel(TextboxItem managedObject, Unit unit, Format format)
            : base(managedObject, unit, format)
        {
            this.Preview = "";
            if (managedObject.Content != null && managedObject.Content.Count > 0)
            {
                Paragraph par = managedObject.Content[0];
                // Only the text of the first part of the first paragraph is shown. Later parts and
                // paragraphs are ignored, and a null paragraph or a first part that is not a
                // TextPart leaves Preview empty.
                if (par != null && par.Content != null && par.Content.Count > 0 && par.Content[0] is TextPart)
                {
                    this.Preview = ((TextPart)par.Content[0]).Text;
                }
            }
        }
    }

    [POCOViewModel]
    public class EditInputItemViewModel : AbstractEditObjectViewModel<BrilaRix.Model.LabelNs.InputItem>
    {
        public virtual Boolean RestrictionLengthValueEnable { get; set; }

        public EditInputItemViewModel(InputItem managedObject, Unit unit, Format format)
            : base(managedObject, unit, format)
        {
            ChangeRestrictionLengthType();
        }

        public void ChangeRestrictionLengthType()
        {
            // Any restriction type other than Unrestricted enables the value. The constructor
            // calls this only once, so each later change of the type needs another call to keep
            // the flag in step.
            RestrictionLengthValueEnable = ManagedObject.RestrictLengthType != RestrictionLengthType.Unrestricted;
        }
    }
}
