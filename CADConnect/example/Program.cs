/*
 * Runs the add-in outside AutoCAD. It loads the assembly and keeps only the types that resolve,
 * then calls Initialize on each concrete IExtensionApplication. It then opens a drawing holding
 * three texts and raises Idle, and prints FILEDIA, the strings sent to the command line and the
 * partial menus in the main .cuix. Last, it invokes every CommandMethod-marked method on a new
 * instance of its type. The main menu is written before the Idle loop so its partial menus can be
 * listed afterwards.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CADConnect.Example
{
    /// <summary>
    /// Does what AutoCAD does for the add-in, and no more: loads it, calls Initialize, opens a
    /// drawing, goes idle, and runs its commands. Under mono the commands stop where WPF starts.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // The first argument, if given, is the add-in path; otherwise CADConnect.dll beside
            // this executable is used.
            string addInPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CADConnect.dll");
            Assembly addIn = Assembly.LoadFrom(addInPath);
            Console.WriteLine("Loaded " + addInPath);

            // Like AutoCAD, look through the add-in's types for its entry point and commands.
            Type[] types;
            try
            {
                types = addIn.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types that failed to load appear as null entries in ex.Types and are dropped
                // here.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            // Under mono, types that need WPF do not load; the host passes over them.
            types = types.Where(Loads).ToArray();

            // Abstract types are skipped because Activator cannot create them; a concrete type
            // without a public parameterless constructor throws here, and nothing catches it.
            foreach (Type type in types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract))
            {
                Console.WriteLine("Initialize: " + type.FullName);
                ((IExtensionApplication)Activator.CreateInstance(type)).Initialize();
            }

            // The host's main menu, which MENULOAD adds partial menus to.
            string mainMenu = Path.Combine(Path.GetTempPath(), "acad");
            File.WriteAllText(mainMenu + ".cuix", "<CustomizationSection MenuGroup=\"ACAD\" />");
            Application.SetSystemVariable("MENUNAME", mainMenu);

            Document document = Application.DocumentManager.Add("Drawing1.dwg");
            AddText(document, "P-101", 0, 10);
            AddText(document, "P-102", 0, 5);
            AddText(document, "V-201", 20, 10);
            Console.WriteLine("Opened " + document.Name + " with 3 texts");

            for (int i = 0; i < 3; i++)
            {
                Application.RaiseIdle();
            }
            Console.WriteLine("After Idle, FILEDIA = " + Application.GetSystemVariable("FILEDIA") + "; sent to the command line:");
            foreach (string sent in document.SentStrings)
            {
                Console.WriteLine("  " + sent);
            }
            Console.WriteLine("Partial menus loaded: " + string.Join(", ", new CustomizationSection(mainMenu + ".cuix").PartialCuiFiles.Cast<string>()));

            foreach (MethodInfo method in types.SelectMany(t => t.GetMethods()))
            {
                var command = method.GetCustomAttribute<CommandMethodAttribute>();
                if (command == null)
                    continue;
                Console.WriteLine("Command " + command.GlobalName + ":");
                try
                {
                    // Passing null arguments means only parameterless commands can run; anything a
                    // command throws reaches the catch below wrapped in TargetInvocationException.
                    method.Invoke(Activator.CreateInstance(method.DeclaringType), null);
                    Console.WriteLine("  opened its window");
                }
                catch (TargetInvocationException ex)
                {
                    // InnerException is the exception the command itself threw, so its message
                    // says where the command stopped.
                    Console.WriteLine("  stopped: " + ex.InnerException.Message);
                }
            }
            return 0;
        }

        private static bool Loads(Type type)
        {
            try
            {
                // The result is discarded; the call only makes the runtime resolve the type, and
                // GetMethods then resolves its members.
                typeof(object).IsAssignableFrom(type);
                type.GetMethods();
                return true;
            }
            catch (TypeLoadException)
            {
                // Only TypeLoadException marks a type as unusable; any other exception escapes to
                // Main.
                return false;
            }
        }

        private static void AddText(Document document, string text, double x, double y)
        {
            Database db = document.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // The block table only needs reading to find model space, which must be opened for
                // write to append the text.
                var modelSpace = (BlockTableRecord)tr.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                var entity = new DBText { TextString = text, Position = new Point3d(x, y, 0), Height = 2.5 };
                modelSpace.AppendEntity(entity);
                // Registering the new entity with the transaction is what makes Commit keep it in
                // the database.
                tr.AddNewlyCreatedDBObject(entity, true);
                tr.Commit();
            }
        }
    }
}
