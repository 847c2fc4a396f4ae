using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BrilaRix.Model.Wizard;

namespace BrilaRix
{
    /// <summary>
    /// The wizard catalogue, the pipe-marker categories and the safety-sign data. Each is kept as
    /// plain XML (XmlSerializer) in {BaseDir}Resources/Wizards and read on first use; the wizards
    /// and the pipe markers are written back when they change.
    /// </summary>
    public class EMContext
    {
        private static readonly Lazy<EMContext> instance = new Lazy<EMContext>(() => new EMContext());

        public static EMContext Instance => instance.Value;

        private List<Wizard> _wizards;
        private Pipemarker _pipemarker;
        private Safety _safety;
        private SafetyExt _safetyExt;

        public string DataFolder { get; set; }

        private EMContext()
        {
            DataFolder = Path.Combine(AppManager.Instance.BaseDir ?? string.Empty, "Resources", "Wizards");
        }

        public List<Wizard> Wizards
        {
            get { return _wizards ?? (_wizards = Read<WizardSet>("Wizards.xml")?.Wizards ?? new List<Wizard>()); }
        }

        public Pipemarker Pipemarker
        {
            get { return _pipemarker ?? (_pipemarker = Read<Pipemarker>("Pipemarker.xml") ?? new Pipemarker()); }
        }

        public Safety Safety
        {
            get { return _safety ?? (_safety = Read<Safety>("Safety.xml") ?? new Safety()); }
        }

        public SafetyExt SafetyExt
        {
            get { return _safetyExt ?? (_safetyExt = Read<SafetyExt>("SafetyExt.xml") ?? new SafetyExt()); }
        }

        public void SaveWizars()
        {
            Write("Wizards.xml", new WizardSet { Wizards = Wizards });
        }

        /// <summary>
        /// Replaces the wizard catalogue with the given one (a formats update) and saves it.
        /// </summary>
        public void SaveWizars(List<Wizard> wizards)
        {
            _wizards = wizards;
            SaveWizars();
        }

        public void SavePipemarker()
        {
            Write("Pipemarker.xml", Pipemarker);
        }

        private T Read<T>(string fileName) where T : class
        {
            string path = Path.Combine(DataFolder, fileName);
            if (!File.Exists(path))
                return null;
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private void Write<T>(string fileName, T data)
        {
            Directory.CreateDirectory(DataFolder);
            using (var stream = File.Create(Path.Combine(DataFolder, fileName)))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            }
        }
    }
}
