/*
 * Code-behind for the settings form: it binds to the shared settings object from the view-model
 * locator, persists it on Save, and tells a host through the Saved or Canceled events.
 */
using System.Windows;
using System.Windows.Controls;
using System;

namespace SubVersionOne
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public event EventHandler Canceled;
        public event EventHandler Saved;

        public SettingsView()
        {
            InitializeComponent();
            // Cancel_Click_1 does nothing to this settings object itself.
            DataContext = ViewModelLocator.MainStatic.Settings;
        }

        private void Save_Click_1( object sender, RoutedEventArgs e )
        {
            // Saving comes first, so a Saved listener runs only after the save call returns.
            LocalStorageProvider.SaveSettings();
            if( Saved != null )
                Saved( this, EventArgs.Empty );
        }

        private void Cancel_Click_1( object sender, RoutedEventArgs e )
        {
            // Unlike Saved, this passes on the clicked control as sender, not this view.
            if( Canceled != null )
                Canceled( sender, EventArgs.Empty );
        }
    }
}
