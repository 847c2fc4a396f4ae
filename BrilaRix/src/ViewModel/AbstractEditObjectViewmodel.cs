/*
 * Base for view models that edit an existing content item, passing the item, unit and format
 * straight to AbstractObjectViewModel.
 */
using System.ComponentModel.DataAnnotations;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    public abstract class AbstractEditObjectViewModel<T> : AbstractObjectViewModel<T> where T : ContentItem
    {
        protected AbstractEditObjectViewModel(T managedObject, Unit unit, Format format) : base(managedObject, unit, format)
        {
        }
    }
}
