/*
 * Top-level containers for the wizard data: Pipemarker exposes its language list and category
 * collection with change notification for binding, while Safety and SafetyExt hold the same kinds
 * of lists, and Configure records, without any events. Language carries only a name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BrilaRix.Model.Wizard
{
    public class Pipemarker : INotifyPropertyChanged
    {
        private List<Language> _languages;
        private ObservableCollection<Category> _categories;

        public List<Language> Languages
        {
            get => _languages;
            set
            {
                if (_languages == value)
                    return;

                _languages = value;
                OnPropertyChanged("Languages");
            }
        }

        public ObservableCollection<Category> Categories
        {
            get => _categories;
            set
            {
                // Only replacing the collection reference notifies here; edits inside it are
                // reported by ObservableCollection itself.
                if (_categories == value)
                    return;

                _categories = value;
                OnPropertyChanged("Categories");
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Plain counterpart of Pipemarker, using List for categories and raising no change events.
    /// </summary>
    public class Safety
    {
        public List<Language> Languages { get; set; }
        public List<Category> Categories { get; set; }
    }

    public class SafetyExt
    {
        public List<Configure> Configures { get; set; }
    }

    public class Language
    {
        public string Name { get; set; }
    }
}
