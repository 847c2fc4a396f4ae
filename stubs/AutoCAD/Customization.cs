// Stand-in for Autodesk.AutoCAD.Customization.CustomizationSection (AcCui, AutoCAD .NET API): a
// menu file and the partial menus it loads. A stand-in menu file is plain XML:
//   <CustomizationSection MenuGroup="..."><PartialCuiFile>path</PartialCuiFile>...</CustomizationSection>
using System.Collections.Specialized;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.Customization
{
    public class CustomizationSection
    {
        public CustomizationSection(string fileName)
        {
            PartialCuiFiles = new StringCollection();
            foreach (var element in XDocument.Load(fileName).Root.Elements("PartialCuiFile"))
            {
                PartialCuiFiles.Add(element.Value);
            }
        }

        public StringCollection PartialCuiFiles { get; }

        /// <summary>What MENULOAD does to the main menu file.</summary>
        internal static void AddPartialMenu(string mainMenuFile, string partialMenuFile)
        {
            XDocument mainMenu = XDocument.Load(mainMenuFile);
            mainMenu.Root.Add(new XElement("PartialCuiFile", partialMenuFile));
            mainMenu.Save(mainMenuFile);
        }
    }
}
