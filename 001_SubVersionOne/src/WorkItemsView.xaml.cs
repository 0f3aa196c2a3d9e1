/*
 * Drives the work-item panel. It starts on the sign-in view, and once stored or typed credentials
 * exist, or a login message arrives, it fetches stories through VersionOneProxy, puts them in the
 * shared main view model's Items and saves them locally. All state lives in the static main view
 * model from ViewModelLocator, which is also the DataContext. Three panels (sign-in, settings and
 * work items) are switched by ToggleControlView so only one shows at a time. Messenger messages
 * update the status text and start the fetch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using SubVersionOne.Message;
using SubVersionOne.ViewModel;

namespace SubVersionOne
{
    public partial class WorkItemsView : UserControl
    {
        /// <summary>
        /// Read afresh from the main view model on every access; nothing is cached here.
        /// </summary>
        public string Message
        {
            get { return ViewModelLocator.MainStatic.GetMessage(); }
        }

        public WorkItemsView()
        {
            InitializeComponent();
            // Bindings and code-behind share the same static main view model, so items already in
            // it are reused by the Loaded handler.
            DataContext = ViewModelLocator.MainStatic;
            Loaded += WorkItemsView_Loaded;
            // Saving and cancelling settings both return to the work-item list without refetching.
            settingsView.Saved += settingsView_Saved;
            settingsView.Canceled += settingsView_Canceled;
            // Starts on the sign-in panel; Loaded may switch away once items or credentials are
            // found.
            ToggleControlView(ViewType.Login);
            // Handlers are registered with this view as recipient. A LoginMessage starts a fetch,
            // and any string message becomes the status text.
            Messenger.Default.Register<LoginMessage>(this, OnLogin);
            Messenger.Default.Register<GenericMessage<string>>(this, PostMessage);
        }

        void settingsView_Canceled(object sender, EventArgs e)
        {
            ToggleControlView(ViewType.WorkItems);
        }

        void settingsView_Saved(object sender, EventArgs e)
        {
            ToggleControlView(ViewType.WorkItems);
        }

        void WorkItemsView_Loaded(object sender, RoutedEventArgs e)
        {
            // Items already present are shown as they are and V1 is not queried; for example, 12
            // items log "Found 12 stories."
            if (ViewModelLocator.MainStatic.Items.Any())
            {
                EventLogger.Info("Found " + ViewModelLocator.MainStatic.Items.Count + " stories.");
                ToggleControlView(ViewType.WorkItems);
                return;
            }

            EventLogger.Info("Querying V1 for Stories.");
            GetUserStories();
        }

        /// <summary>
        /// Without stored or typed credentials nothing is queried and the sign-in panel is shown
        /// again.
        /// </summary>
        void GetUserStories()
        {
            var credentials = PasswordManager.GetPassword();
            // Either a stored password or one typed into the sign-in panel is enough to go on.
            if (credentials != null || ViewModelLocator.MainStatic.Credentials.Password != null)
            {
                // update controls
                ViewModelLocator.MainStatic.IsBusy = true;
                // IsBusy is raised before the fetch; GetWorkItems clears it on success and on
                // failure alike.
                ToggleControlView(ViewType.WorkItems);

                GetWorkItems();
            }
            else
            {
                statusMessage.Text = "Please config SubVersionOne.";
                ToggleControlView(ViewType.Login);
            }
        }

        void PostMessage(GenericMessage<string> message)
        {
            // Invoke runs the update on the UI thread, whichever thread sent the message.
            Dispatcher.Invoke(() => statusMessage.Text = message.Content);
        }

        void OnLogin(LoginMessage message)
        {
            Dispatcher.Invoke(() =>
            {
                // Busy is cleared here, and GetWorkItems sets it again at once for its fetch.
                ViewModelLocator.MainStatic.IsBusy = false;
                GetWorkItems();
            });
        }

        /// <summary>
        /// Being async void, it has no caller that could catch an exception, so the fetch is
        /// wrapped in try/catch and handled here.
        /// </summary>
        async void GetWorkItems()
        {
            statusMessage.Text = "Logged In As " + VersionOneProxy.LoggedInUser;
            // Panels are switched directly here, leaving the settings panel's visibility as it
            // was.
            loginView.Visibility = Visibility.Hidden;
            workItemGrid.Visibility = Visibility.Visible;

            ViewModelLocator.MainStatic.IsBusy = true;
            statusMessage.Text = "Loading Stories...";
            List<SelectableItemViewModel> stories;
            try
            {
                stories = await VersionOneProxy.GetWorkItems();
            }
            catch (Exception ex)
            {
                // A failed sign-in or fetch is shown and logged; the list stays as it was.
                EventLogger.Error(ex);
                ViewModelLocator.MainStatic.IsBusy = false;
                statusMessage.Text = "Loading Stories failed: " + ex.Message;
                return;
            }
            // A new collection replaces the old one, then the same list is saved to local storage;
            // busy is cleared only after both steps.
            ViewModelLocator.MainStatic.Items = new ObservableCollection<SelectableItemViewModel>(stories);
            LocalStorageProvider.Save(stories);
            ViewModelLocator.MainStatic.IsBusy = false;
            statusMessage.Text = "Loaded " + stories.Count + " Stories.";
        }

        /// <summary>
        /// OK closes the dialog with the ticked items.
        /// </summary>
        void Button_Click_1(object sender, RoutedEventArgs e)
        {
            EventLogger.Info("clicked ok button");
            ViewModelLocator.MainStatic.CloseDialog();
        }

        void Button_Click_5(object sender, RoutedEventArgs e)
        {
            // FormHost closes the dialog with Cancel.
            Messenger.Default.Send(new CloseDialogMessage("Cancel"));
        }

        void Button_Click_2(object sender, RoutedEventArgs e)
        {
            statusMessage.Text = "Refreshing work items...";
            // Refresh goes through the credential check, so with no password it falls back to the
            // sign-in panel.
            GetUserStories();
        }

        void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Sign-out clears the stored password and replaces the credentials with a new object.
            // The sign-in panel is then rebound to that object so its fields no longer edit the
            // old one.
            PasswordManager.Clear();
            ViewModelLocator.MainStatic.Credentials = new VersionOneCredentials();
            loginView.DataContext = ViewModelLocator.MainStatic.Credentials;
            ToggleControlView(ViewType.Login);
        }

        void CheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Exactly one of the three panels is made visible; the others are set Hidden and keep
        /// their layout space.
        /// </summary>
        void ToggleControlView(ViewType view)
        {
            switch(view)
            {
                case ViewType.Login:
                    loginView.Toggle(true);
                    settingsView.Toggle(false);
                    workItemGrid.Toggle(false);
                    break;
                case ViewType.Settings:
                    loginView.Toggle(false);
                    settingsView.Toggle(true);
                    workItemGrid.Toggle(false);
                    break;
                case ViewType.WorkItems:
                    loginView.Toggle(false);
                    settingsView.Toggle(false);
                    workItemGrid.Toggle(true);
                    break;
            }
        }

        /// <summary>
        /// Both opacity animations run together in one storyboard for one second: source goes to 0
        /// and fadeTo goes to 1. When the fade-in ends, source is set Hidden and callback runs if
        /// it is not null. fadeTo's Visibility is not changed, so it must already be visible to
        /// appear.
        /// </summary>
        void CrossFade(FrameworkElement source, FrameworkElement fadeTo, Action callback)
        {
            var sb = new Storyboard();
            var fadeOut = new DoubleAnimation(0, TimeSpan.FromSeconds(1));
            var fadeIn = new DoubleAnimation(1, TimeSpan.FromSeconds(1));
            fadeIn.Completed += (s, e) => 
            {
                source.Visibility = Visibility.Hidden;
                if (callback != null) callback();
            };

            sb.Children.Add(fadeOut);
            sb.Children.Add(fadeIn);
            Storyboard.SetTarget(fadeOut, source);
            Storyboard.SetTarget(fadeIn, fadeTo);
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath("Opacity"));
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath("Opacity"));
            sb.Begin();
        }

        void Button_Click_4(object sender, RoutedEventArgs e)
        {
            // Opens settings; its Saved or Canceled event brings the list back.
            ToggleControlView(ViewType.Settings);
        }

        /// <summary>
        /// The panels that ToggleControlView chooses between.
        /// </summary>
        enum ViewType
        {
            Login,
            Settings,
            WorkItems
        }
    }
}
