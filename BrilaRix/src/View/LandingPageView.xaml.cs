/*
 * Hosts the landing page: it builds its own view model, groups the format grid by part name, and
 * ties the view model's lifetime to the view. Unloading clears the DataContext, which makes
 * OnPropertyChanged dispose the old view model, and each non-null new DataContext is kept in
 * _dataContext for the finalizer. A button click opens that button's context menu below it.
 */
using System;
using System.ComponentModel;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Grid;
using NHibernate;

namespace BrilaRix.View
{
    public partial class LandingPageView
    {
        public LandingPageView()
        {
            // The view makes its view model, whose formats the grid groups below.
            DataContext = ViewModelSource.Create<ViewModel.LandingPageViewModel>();
            InitializeComponent();

            // Setting DataContext to null goes through OnPropertyChanged, which disposes the old
            // view model if it implements IDisposable.
            Unloaded += (sender, args) =>
            {
                if (DataContext is ViewModel.LandingPageViewModel)
                {
                    DataContext = null;
                }
            };

            // Group Formats
            ((ICollectionView)FormatListView.ItemsSource).GroupDescriptions.Add(new PropertyGroupDescription("PartName"));
            ((TableView)FormatListView.View).AllowPartialGrouping = true;
        }

        #region IDisposable

        ~LandingPageView()
        {
            if (_dataContext != null)
            {
                _dataContext.Dispose();
            }
        }

        #endregion

        #region PropertyChanged

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name.Equals("DataContext"))
            {
                // If the old value is IDisposable, clean it.
                (e.OldValue as IDisposable)?.Dispose();

                if (e.NewValue != null)
                {
                    // A null new value leaves the earlier reference in _dataContext in place.
                    _dataContext = e.NewValue as IDisposable;
                }
            }
        }

        #endregion

        #region MenuItem Formats

        /// <summary>
        /// Enables and opens the clicked button's own context menu, anchored below the button.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsEnabled = true;
            (sender as Button).ContextMenu.PlacementTarget = (sender as Button);
            (sender as Button).ContextMenu.Placement = PlacementMode.Bottom;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        #endregion

        private IDisposable _dataContext;
    }
}
