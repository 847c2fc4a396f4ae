// Stand-in for Autodesk.AutoCAD.ApplicationServices (AutoCAD .NET API): the application, its open
// documents and system variables. The host's own part (opening a drawing, going idle) is done by
// whoever drives the stand-in: DocumentCollection.Add and Application.RaiseIdle.
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        private static readonly Dictionary<string, object> _systemVariables =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                { "FILEDIA", 1 },
                { "MENUNAME", "acad" }
            };

        public static event EventHandler Idle;

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static object GetSystemVariable(string name)
        {
            if (!_systemVariables.TryGetValue(name, out object value))
                throw new ArgumentException("Unknown system variable: " + name);
            return value;
        }

        public static void SetSystemVariable(string name, object value)
        {
            _systemVariables[name] = value;
        }

        /// <summary>Stand-in only: the host's main loop has nothing to do and raises Idle.</summary>
        public static void RaiseIdle()
        {
            Idle?.Invoke(null, EventArgs.Empty);
        }
    }

    public class DocumentCollection
    {
        private readonly List<Document> _documents = new List<Document>();

        public Document MdiActiveDocument { get; set; }
        public int Count => _documents.Count;

        /// <summary>Opens a new, empty drawing and makes it the active document.</summary>
        public Document Add(string name)
        {
            var document = new Document(name);
            _documents.Add(document);
            MdiActiveDocument = document;
            return document;
        }
    }

    public class Document
    {
        internal Document(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Database Database { get; } = new Database();
        public Editor Editor { get; } = new Editor();

        /// <summary>Names of the active commands; empty when none is running.</summary>
        public string CommandInProgress { get; set; } = string.Empty;

        /// <summary>Stand-in only: the strings sent to the command line, in order.</summary>
        public List<string> SentStrings { get; } = new List<string>();

        /// <summary>
        /// Records the string; of the commands it may hold, the stand-in runs only
        /// MENULOAD "file", which adds the partial menu to the main menu (MENUNAME + ".cuix").
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            SentStrings.Add(command);
            string text = command.Trim();
            if (text.StartsWith("_.", StringComparison.Ordinal))
                text = text.Substring(2);
            if (text.StartsWith("MENULOAD ", StringComparison.OrdinalIgnoreCase))
            {
                string partialMenu = text.Substring("MENULOAD ".Length).Trim().Trim('"');
                CustomizationSection.AddPartialMenu((string)Application.GetSystemVariable("MENUNAME") + ".cuix", partialMenu);
            }
        }
    }
}
