/*
 * Replaces the DevExpress message box captions for OK, Cancel, Yes and No with the application's
 * resource strings, after the base table has filled in its defaults.
 */
using DevExpress.Xpf.Core;


namespace BrilaRix.CommonUtils
{
	using Resources = BrilaRix.Resources.Localization.Controls.Resources;

	public class CustomDXMEssageBoxLocalizeer : DXMessageBoxLocalizer
	{
		protected override void PopulateStringTable()
		{
			base.PopulateStringTable();
			AddString(DXMessageBoxStringId.Ok, Resources.OK);
			AddString(DXMessageBoxStringId.Cancel, Resources.Cancel);
			AddString(DXMessageBoxStringId.Yes, Resources.Yes);
			AddString(DXMessageBoxStringId.No, Resources.No);
		}

	}
}
