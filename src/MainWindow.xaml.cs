/*
 * The main window binds to the shared ViewModelLocator and loads a tab's data each time that tab
 * is selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.RALTARIO
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // App.Current.ViewModelLocator must already be set; App.OnStartup assigns it before it
            // opens this window.
            DataContext = App.Current.ViewModelLocator;
        }

        private void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events of the data grids bubble up to here as well.
            if (e.Source != sender)
            {
                return;
            }

            // Selecting a tab again repeats the load, so the inventory or the history is fetched
            // anew on every visit.
            if (SystemDetailsTab.IsSelected)
            {
                App.Current.ViewModelLocator.SystemDetailsViewModel.GetInventoryData();
            }
            else if (UpdateHistoryTab.IsSelected)
            {
                App.Current.ViewModelLocator.UpdateHistoryViewModel.Initialize();
            }
        }
    }
}
