namespace BrilaRix.ViewModel {
using System.Collections.Generic;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

/// <summary>
/// The arched-text dialog for a text already on the label: the add dialog working on the given
/// item, its inputs and style taken from it.
/// </summary>
[POCOViewModel]
public class EditArchedTextViewModel : ArchedTextViewModel {

    public EditArchedTextViewModel(ArchedTextItem managedObject, Unit unit, Format format, EditLockMode editLockMode, IDictionary<string, byte[]> imageStore)
        : base(unit, format, editLockMode, imageStore) {
        ManagedObject = managedObject;
        TextStyle = managedObject.TextStyle ?? TextStyle;
        StartAngle = managedObject.StartAngle;
        SpacingInput = managedObject.Spacing.ToString(System.Globalization.CultureInfo.InvariantCulture);
        RadiusToFontSizeRatioInput = managedObject.RadiusToFontSizeRatio.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

}
