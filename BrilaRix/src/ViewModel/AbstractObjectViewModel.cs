/*
 * Holds the state shared by the add and edit object view models: the unit, the format, the managed
 * content item, and a properties-panel state built around that item.
 */
using System.ComponentModel.DataAnnotations;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    public abstract class AbstractObjectViewModel<T> : AbstractNavigationViewModel where T : ContentItem
    {
        public virtual Unit Unit { get; set; }

        public virtual Format Format { get; set; }

        /// <summary>
        /// Managed object
        /// </summary>
        public virtual T ManagedObject { get; set; }

        /// <summary>
        /// Current state of ObjectPropertiesPanel.
        /// </summary>
        public virtual ObjectPropertiesPanelState ObjectPropertiesPanelState { get; set; }

        public AbstractObjectViewModel(T managedObject, Unit unit, Format format)
        {
            this.Format = format;
            this.ManagedObject = managedObject;

            this.Unit = unit;

            // Built after ManagedObject is assigned, so the panel state wraps the same item this
            // view model manages.
            ObjectPropertiesPanelState = new ObjectPropertiesPanelState(ManagedObject);
        }
    }
}
