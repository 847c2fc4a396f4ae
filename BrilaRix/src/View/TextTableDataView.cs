/*
 * Exposes a Wizard dependency property and passes each new Wizard value to InitControl before the
 * base property-change handling runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BrilaRix.Model.Wizard;

namespace BrilaRix.View
{
    public partial class TextTableDataView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so changes are seen only through the OnPropertyChanged
        /// override below.
        /// </summary>
        public static readonly DependencyProperty WizardProperty = DependencyProperty.Register("Wizard", typeof(Wizard), typeof(TextTableDataView));

        public TextTableDataView()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // When the property is cleared, the new value is null and is passed on as-is.
            if (e.Property.Name.Equals("Wizard")) InitControl((Wizard)e.NewValue);
            base.OnPropertyChanged(e);
        }

        #region Init control

        private void InitControl(Wizard wizard)
        {
            
        }

        #endregion
    }
}
