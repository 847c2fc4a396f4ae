/*
 * Shows the user guide PDF in an embedded browser. It picks a file named after the current
 * culture's IETF tag, such as help.de-DE.pdf, and falls back to help.pdf when that file does not
 * exist.
 */
using BrilaRix.Runtime;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View;

/// <summary>
///     UserGuideView.xaml 的交互逻辑
/// </summary>
public partial class UserGuideView : UserControl
{
    public UserGuideView()
    {
        InitializeComponent();
        var cultureInfo = AppManager.Instance.CurrentCulture;
        var currentCulture = "en_US";
        if (cultureInfo != null)
        {
            currentCulture = cultureInfo.IetfLanguageTag;
        }
        var pdfPath = Path.Combine(AppManager.Instance.BaseDir, string.Format("Resources/LabelEditor/guide/help.{0}.pdf", currentCulture));
        if (!File.Exists(pdfPath))
        {
            pdfPath = Path.Combine(AppManager.Instance.BaseDir, string.Format("Resources/LabelEditor/guide/help.pdf", currentCulture));
        }
        wbSample.Navigate("file:///" + pdfPath);
    }
}
