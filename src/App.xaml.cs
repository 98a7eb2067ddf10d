/*
 * Starts the program in one of three modes chosen from the command-line arguments: the main
 * window, handling a pressed notification button, or raising a notification and exiting. OnStartup
 * builds the ViewModelLocator first, because MainWindow's constructor uses it as its data context
 * and the notification paths work through its toast view model. Both paths that open no window
 * call Shutdown, since under WPF's default shutdown mode the process would otherwise stay running
 * with no window.
 */
using System.Windows;
using Torritix.App.Core;
using Torritix.GUI.Core.Interop;
using Torritix.RALTARIO.ViewModels;
using Torritix.RALTARIO.ViewModels.Interface;

namespace Torritix.RALTARIO
{
    public partial class App : Application
    {
        public static ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo("Torritix.RALTARIO");

        public static new App Current => (App)Application.Current;

        public ViewModelLocator ViewModelLocator { get; private set; }

        public bool CanShowMainWindow { get; set; } = true;

        /// <summary>
        /// TryFindResource gives null for a missing key, so T comes back null for a reference type,
        /// and the cast throws for a non-nullable value type.
        /// </summary>
        public static T LoadResource<T>(string key)
        {
            return (T)Current.TryFindResource(key);
        }

        public void DisplaySplash()
        {
            // With autoClose set to true, WPF closes the splash by itself once the application has
            // loaded.
            new SplashScreen("Splash.png").Show(true);
        }

        /// <summary>
        /// No arguments: the main window. "ToastName CommandId": a notification's button was pressed.
        /// "ToastName": a notification is asked for.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ViewModelLocator = new ViewModelLocator();
            IToastResultViewModel toastResultViewModel = ViewModelLocator.ToastResultViewModel;

            if (e.Args.Length == 0)
            {
                ShowMainWindow();
                return;
            }

            toastResultViewModel.ToastName = e.Args[0];
            // Arguments after the second are ignored. Example: "Name Cmd" with ToastResult false
            // and CanShowMainWindow left at its default of true opens the main window.
            if (e.Args.Length > 1)
            {
                toastResultViewModel.CommandId = e.Args[1];
                if (toastResultViewModel.ToastResult || !CanShowMainWindow)
                {
                    Shutdown();
                }
                else
                {
                    ShowMainWindow();
                }
                return;
            }

            if (toastResultViewModel.CanCreateToast())
            {
                ToastNotifier.Show(toastResultViewModel.ToastName, toastResultViewModel.UpdateCount, toastResultViewModel.GetCustomNotificationDetails());
            }
            Shutdown();
        }

        private void ShowMainWindow()
        {
            if (MainWindow == null)
            {
                MainWindow = new MainWindow();
            }
            MainWindow.Show();
        }
    }
}
