/*
 * Code-behind for the window with two lists, where text items move between an available list and
 * an ordered selected list. The constructor registers and applies a theme, builds the version
 * title from this assembly's file version, and then sets a CADConnectViewModel as DataContext.
 * That view model is built from a FormatLoaderSystemData and the injected data loader. Every click
 * handler reads that DataContext and edits the view model's AvailableItems and SelectedItems
 * collections directly. Moves back into AvailableItems end with OrderAvailableItems, while
 * SelectedItems keeps the order the user builds with the sort and move buttons.
 */
using CADConnect.Implementations;
using CADConnect.Interfaces;
using CADConnect.Models;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CADConnect
{
    public partial class CADConnectWindow : ThemedWindow
    {
        private IDataLoader _dataLoader;
        private IFormatLoader _formatLoader;
        public virtual string BrilaRixVersion { get; set; }

        /// <summary>
        /// The theme is registered only when FindTheme does not know it yet, so opening a second
        /// window does not register it twice. The theme name is set before InitializeComponent
        /// runs.
        /// </summary>
        public CADConnectWindow(IDataLoader dataLoader)
        {
            // Initialize DevExpress theme
            if (Theme.FindTheme("EM2026") == null)
            {
                Theme.RegisterTheme(new Theme("EM2026")
                {
                    AssemblyName = "DevExpress.Xpf.Themes.EM2026.v23.2"
                });
            }

            ApplicationThemeHelper.ApplicationThemeName = "EM2026";
            ThemeManager.EnableDefaultThemeLoading = false;

            // FileVersion comes from the file version resource of the assembly on disk, so it is
            // the value shown after Build in the title.
            var version = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            BrilaRixVersion = $"Dalneto CAD Connect 3.0 Build {version.FileVersion}";
            InitializeComponent();

            _dataLoader = dataLoader;
            _formatLoader = new FormatLoaderSystemData();
            DataContext = new CADConnectViewModel(_formatLoader, _dataLoader);
        }
        private void MoveToSelected_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            // The selection is copied to a list first, because removing items from the bound
            // AvailableItems also removes them from lbAvailable.SelectedItems, which would change
            // the collection while it is being enumerated.
            var selectedItems = lbAvailable.SelectedItems.Cast<TextPositioned>().ToList();
            foreach (var item in selectedItems)
            {
                vm.AvailableItems.Remove(item);
                vm.SelectedItems.Add(item);
            }
        }

        private void MoveAllToSelected_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            // ToList takes a snapshot, so the items are appended to SelectedItems in their current
            // available order, and the source is cleared once at the end.
            foreach (var item in vm.AvailableItems.ToList())
            {
                vm.SelectedItems.Add(item);
            }
            vm.AvailableItems.Clear();
        }

        private void MoveToAvailable_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            var selectedItems = lbSelected.SelectedItems.Cast<TextPositioned>().ToList();
            foreach (var item in selectedItems)
            {
                vm.SelectedItems.Remove(item);
                vm.AvailableItems.Add(item);
            }
            // Returned items are appended at the end of AvailableItems, so the view model reorders
            // the list afterwards.
            vm.OrderAvailableItems();
        }

        private void MoveAllToAvailable_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            foreach (var item in vm.SelectedItems.ToList())
            {
                vm.AvailableItems.Add(item);
            }
            vm.SelectedItems.Clear();
            vm.OrderAvailableItems();
        }

        private void SortAsc_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            // OrderBy uses the default string comparer, which follows the thread's current
            // culture.
            var sorted = vm.SelectedItems.OrderBy(x => x.Text).ToList();
            ReplaceSelectedItems(vm, sorted);
        }

        private void SortDesc_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            var sorted = vm.SelectedItems.OrderByDescending(x => x.Text).ToList();
            ReplaceSelectedItems(vm, sorted);
        }

        /// <summary>
        /// The list is walked from top to bottom, and a selected item moves up one place only when
        /// the item above it is not selected, so a selected block moves as a unit. For example, [A,
        /// B*, C*, D] becomes [B, A, C, D] at i = 1 and then [B, C, A, D] at i = 2. A block already
        /// at the top, such as [A*, B*, C], stays where it is.
        /// </summary>
        private void MoveUp_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            var selectedItems = lbSelected.SelectedItems.Cast<TextPositioned>().ToList();
            if (!selectedItems.Any()) return;

            for (int i = 0; i < vm.SelectedItems.Count; i++)
            {
                var item = vm.SelectedItems[i];
                if (selectedItems.Contains(item) && i > 0 && !selectedItems.Contains(vm.SelectedItems[i - 1]))
                {
                    vm.SelectedItems.Move(i, i - 1);
                }
            }
        }

        /// <summary>
        /// This mirrors MoveUp_Click but walks from the bottom, so [A, B*, C*, D] first moves C
        /// below D and then B below D's old place, giving [A, D, B, C].
        /// </summary>
        private void MoveDown_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CADConnectViewModel;
            var selectedItems = lbSelected.SelectedItems.Cast<TextPositioned>().ToList();
            if (!selectedItems.Any()) return;

            for (int i = vm.SelectedItems.Count - 1; i >= 0; i--)
            {
                var item = vm.SelectedItems[i];
                if (selectedItems.Contains(item) && i < vm.SelectedItems.Count - 1 && !selectedItems.Contains(vm.SelectedItems[i + 1]))
                {
                    vm.SelectedItems.Move(i, i + 1);
                }
            }
        }

        /// <summary>
        /// The existing collection is cleared and refilled rather than replaced, so bindings keep
        /// pointing at the same SelectedItems instance.
        /// </summary>
        private void ReplaceSelectedItems(CADConnectViewModel vm, List<TextPositioned> sorted)
        {
            vm.SelectedItems.Clear();
            foreach (var item in sorted)
                vm.SelectedItems.Add(item);
        }
    }
}
