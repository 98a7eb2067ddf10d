/*
 * Handles the button a user pressed on an update toast notification. Setting CommandId runs the
 * matching action at once. Download and Install either hand off to an already visible main window
 * or run a scan and then call the update client directly. The other actions bring the main window
 * forward, seed the update view's state, or just record the result. GetApplicableUpdates is shared
 * by Download, Install and CanCreateToast. It fills _availableUpdates and UpdateCount, which those
 * callers read right after it returns. ToastResult ends true when the toast flow handled the
 * command itself, and false when control passed to the main window.
 */
using Torritix.Asimov.Logger;
using Torritix.Asimov.Update;
using Torritix.Asimov.UserSettings.Configuration;
using Torritix.Asimov.UserSettings.Configuration.Constants;
using Torritix.App.Core;
using Torritix.App.Core.ServiceAccessor;
using Torritix.App.Core.Utilities;
using Torritix.Clarity.MVVM;
using Torritix.RALTARIO.ViewModels.Extensions;
using Torritix.RALTARIO.ViewModels.Interface;
using Torritix.GUI.Core.Constants;
using Torritix.GUI.Core.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Torritix.RALTARIO.ViewModels.Concrete
{
    public sealed class ToastResultViewModel : ViewModel, IToastResultViewModel
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ToastResultViewModel));

        /// <summary>
        /// Starts as an empty string, which matches no case in the command switch.
        /// </summary>
        private string _commandId = string.Empty;
        /// <summary>
        /// Set by GetApplicableUpdates: null after a failed scan, and otherwise a list, possibly
        /// empty. Download and Install go ahead with the client call whenever this is not null.
        /// </summary>
        private List<TorritixUpdatePackageInfo> _availableUpdates;

        public string ToastName { get; set; }
        /// <summary>
        /// The setter runs the command on every assignment, including a repeat of the same value.
        /// An unknown ID does nothing and leaves ToastResult unchanged.
        /// </summary>
        public string CommandId
        {
            get
            {
                return _commandId;
            }
            set
            {
                _commandId = value;
                ExecuteCommand();
            }
        }

        /// <summary>
        /// Changed only by a successful GetApplicableUpdates; after a failed scan it keeps its
        /// previous value.
        /// </summary>
        public int UpdateCount { get; private set; }
        public bool ToastResult { get; private set; }

        private void ExecuteCommand()
        {
            try
            {
                // The string match is exact and case-sensitive, so "install" would fall through
                // without any action.
                switch (CommandId)
                {
                    case "Download":
                        Download();
                        break;

                    case "ViewDetail":
                        ViewDetails();
                        break;

                    case "Install":
                        Install();
                        break;

                    // These commands need no work beyond marking the toast as handled.
                    case "RemindLater":
                    case "OK":
                    case "Close":
                        ToastResult = true;
                        break;

                    case "Restart":
                        Restart();
                        break;

                    case "ShowGUIRestart":
                        ShowGUIRestart();
                        break;

                    case "ShowUpdatesAppliedGUI":
                        ShowUpdatesAppliedGUI();
                        break;

                    case "AppLaunch":
                        LaunchApp();
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error occurred.", ex);
            }
        }

        /// <summary>
        /// This is true only when the application's main window is a MainWindow and is currently
        /// visible.
        /// </summary>
        private bool ShouldViewDetails()
        {
            return (App.Current.MainWindow is MainWindow window && window.IsVisible);
        }
        public void Download()
        {
            try
            {
                // This is set to true first; if ViewDetails runs, it later changes it back to
                // false.
                ToastResult = true;

                // Dispatcher.Invoke is synchronous, so the scan and the download both finish on
                // the dispatcher thread before Download returns.
                App.Current.Dispatcher.Invoke(() =>
                {
                    if (ShouldViewDetails())
                    {
                        ViewDetails();
                    }
                    else
                    {
                        GetApplicableUpdates();
                        if (_availableUpdates != null)
                        {
                            // A default CancellationToken can never be canceled, so the download
                            // always runs to completion or failure.
                            CancellationToken downloadUpdateCancelToken = default(CancellationToken);
                            UpdatesDownloadResult downloadResult = null;
                            Progress<OperationProgress> downloadUpdateProgress = new Progress<OperationProgress>();
                            // Completion is logged as a percentage, so 0.42 is written as 42.
                            downloadUpdateProgress.ProgressChanged += (sender, status) => { _logger.Info($"Download completion : {status.Completion * 100f}"); };

                            ILoader instanceHandler = new InstanceHandler(App.ApplicationInfo);
                            instanceHandler.ExecuteClient(client =>
                            {
                                downloadResult = client.DownloadUpdatesAsync(
                                     _availableUpdates,
                                     downloadUpdateCancelToken,
                                     downloadUpdateProgress,
                                     null,
                                     null,
                                     null).Result;

                            });

                            // downloadResult is not examined; this message is logged whenever the
                            // client call returns without throwing.
                            _logger.Info("Updates are successfully downloaded");
                            App.Current.CanShowMainWindow = false;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred.", ex);
            }

        }

        /// <summary>
        /// This runs a full applicable-updates scan using the update view's filter criteria. It
        /// pushes the results into the shared update view, then keeps only the packages that the
        /// view lists as critical.
        /// </summary>
        public void GetApplicableUpdates()
        {
            try
            {
                CancellationToken determineUpdateCancelToken = default(CancellationToken);
                IUpdateViewModel updateView = App.Current.ViewModelLocator.UpdateViewModel;
                ExtendedApplicableUpdatesData applicableUpdates = null;

                Progress<OperationProgress> determineUpdateProgress = new Progress<OperationProgress>();
                determineUpdateProgress.ProgressChanged += (sender, status) => { _logger.Info($"Stage : {status.Stage} Completion {status.Completion * 100f}"); };

                ILoader instanceHandler = new InstanceHandler(App.ApplicationInfo);
                // The lambda blocks on .Result, so applicableUpdates is assigned once the client
                // call returns.
                instanceHandler.ExecuteClient(client =>
                {
                    applicableUpdates = client.GetApplicableUpdatesDataAsync(
                        determineUpdateCancelToken,
                        determineUpdateProgress,
                        updateView.GetFilterCriteria(),
                        null,
                        null,
                        null, false).Result;

                });

                // The raw scan result is logged before any filtering, including when it is null.
                ScanUtil.LogExtendedScanResults(applicableUpdates);

                List<TorritixUpdatePackageInfo> filteredUpdates = new List<TorritixUpdatePackageInfo>();
                if (applicableUpdates != null && applicableUpdates.PdkUpdates != null)
                {
                    // The update view is moved to the determine-updates activity and fed the
                    // service's packages, so the main window reflects this scan.
                    updateView.Activity = ActivityState.DetermineUpdates;
                    updateView.UpdatesFromService = applicableUpdates.PdkUpdates;
                    updateView.DetermineUpdates_Complete(updateView.MapComponentInfoList(applicableUpdates.PdkUpdates));
                    // Each critical entry that the view produces is mapped back to the service
                    // package whose Identifier, as a string, equals the entry's
                    // SoftwareComponent.Identifier.
                    updateView.AvailableUpdates.ToComponentInfo(filteredCriticalUpdates: true).ForEach(update => { filteredUpdates.Add(applicableUpdates.PdkUpdates.Find(serviceUpdate => update.SoftwareComponent.Identifier == serviceUpdate.Identifier.ToString())); });
                }

                // With no scan data, this stays an empty list, which gives an UpdateCount of 0
                // rather than null.
                _availableUpdates = filteredUpdates;
                UpdateCount = _availableUpdates.Count;
            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred.", ex);
                // Null marks the failure for callers; UpdateCount is left as it was.
                _availableUpdates = null;
            }
        }

        /// <summary>
        /// Makes the main window show the update flow. An existing window either starts a new
        /// update check or, if already at or past the pre-determine state, is left alone. Otherwise
        /// a new window is created and the check starts once it has loaded.
        /// </summary>
        private void ViewDetails()
        {
            IUpdateViewModel updateView = App.Current.ViewModelLocator.UpdateViewModel;

            try
            {
                App.Current.CanShowMainWindow = true;
                App.Current.Dispatcher.Invoke(() =>
                {
                    if (App.Current.MainWindow != null && App.Current.MainWindow is MainWindow)
                    {
                        _logger.Info("Main Window  : Not null");
                        // The process state is converted to a visual state by name, so a state
                        // name that GUIVisualState lacks throws, and the catch below resets the
                        // view.
                        GUIVisualState currentState = (GUIVisualState)Enum.Parse(typeof(GUIVisualState), updateView.State.ToString());

                        // This relies on the enum's numeric order: any state declared before
                        // PreDetermineUpdatesInitV2 is treated as not yet started.
                        if (currentState < GUIVisualState.PreDetermineUpdatesInitV2)
                        {
                            _logger.Info($@"Current visual state {currentState} is not valid for toast.");
                            App.Current.ViewModelLocator.UpdateViewModel.CheckForUpdatesCommand.Execute(null);
                        }
                        else
                        {
                            _logger.Info($@"Current visual state {currentState} is updated state than toast.");
                        }
                    }
                    else
                    {
                        App.Current.DisplaySplash();
                        // Running the check is deferred to the Loaded event, so it starts only
                        // after the new window exists.
                        App.Current.MainWindow = new MainWindow();
                        App.Current.MainWindow.Loaded += MainWindowLoaded;
                    }

                });

                // ShowMainWindow acts only on an existing MainWindow; a window created just above
                // is also shown here.
                ShowMainWindow();
                ToastResult = false;


            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred", ex);
                // The update view returns to idle so the main window does not stay in a
                // half-started state.
                updateView.Activity = ActivityState.None;
                updateView.State = GUIUpdateProcessState.IdleNeutral;
                App.Current.CanShowMainWindow = true;
            }
        }

        private void MainWindowLoaded(object sender, RoutedEventArgs arguments)
        {
            // The handler unsubscribes itself, so the check runs only once for each window
            // created.
            App.Current.MainWindow.Loaded -= MainWindowLoaded;
            App.Current.ViewModelLocator.UpdateViewModel.CheckForUpdatesCommand.Execute(null);

        }

        /// <summary>
        /// Install mirrors Download: it hands off to a visible main window, or it scans and then
        /// applies the updates through the client on the dispatcher thread.
        /// </summary>
        public void Install()
        {
            try
            {
                ToastResult = true;

                _logger.Info("Toast Command Status : Installing Updates");
                App.Current.Dispatcher.Invoke(() =>
                {
                    if (ShouldViewDetails())
                    {
                        ViewDetails();
                    }
                    else
                    {
                        GetApplicableUpdates();
                        if (_availableUpdates != null)
                        {
                            CancellationToken installUpdateCancelToken = default(CancellationToken);
                            ExtendedUpdatesApplyResult applyResult = null;
                            Progress<OperationProgress> installUpdateProgress = new Progress<OperationProgress>();
                            installUpdateProgress.ProgressChanged += (sender, status) => { _logger.Info($"Stage : {status.Stage}"); };
                            // Automatic reboot is always off, whichever apply call is used below.
                            bool autoReboot = false;

                            ILoader instanceHandler = new InstanceHandler(App.ApplicationInfo);
                            instanceHandler.ExecuteClient(client =>
                            {
                                // Only silent automation with restart deferral sends the
                                // IS_SCHEDULED_ACTION flag in the extra install data; every other
                                // setting uses the call without it.
                                if (Settings.Schedule.AutomationMode == AutomationModes.Silent && Settings.Schedule.SystemRestartDeferral)
                                {
                                    Dictionary<string, object> installData = new Dictionary<string, object>();
                                    installData.Add("IS_SCHEDULED_ACTION", true);
                                    applyResult = client.ApplyUpdatesAsync(
                                     _availableUpdates,
                                     installUpdateCancelToken,
                                     autoReboot,
                                     installUpdateProgress,
                                     null,
                                     null,
                                     installData).Result;
                                }
                                else
                                {
                                    applyResult = client.ApplyUpdatesAsync(
                                     _availableUpdates,
                                     installUpdateCancelToken,
                                     autoReboot,
                                     installUpdateProgress,
                                     null,
                                     null).Result;
                                }

                            });

                            // applyResult is not examined; this is logged whenever the client call
                            // returns without throwing.
                            _logger.Info("Updates are successfully Installed");
                            App.Current.CanShowMainWindow = false;
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred.", ex);
            }
        }

        private void Restart()
        {
            _logger.Info("Restarting system via toast.");
            ToastResult = true;
            // The restart goes through the update view's command, with ToastResult set to true
            // before it runs.
            App.Current.ViewModelLocator.UpdateViewModel.SystemRestartCommand.Execute(null);
        }

        /// <summary>
        /// Seeds or checks the pending-restart state of the update view. If the window already
        /// shows FirstPendingRestart, it returns early and leaves ToastResult unchanged. With no
        /// MainWindow, the state and result are set before anything is shown.
        /// </summary>
        private void ShowGUIRestart()
        {
            IUpdateViewModel updateViewModel = App.Current.ViewModelLocator.UpdateViewModel;
            App.Current.CanShowMainWindow = true;

            // Invoke returns the lambda's bool, so the early-exit decision is made on the
            // dispatcher thread.
            bool guiAlreadyUpdated = App.Current.Dispatcher.Invoke(() =>
            {
                if (App.Current.MainWindow != null && App.Current.MainWindow is MainWindow)
                {
                    if ((GUIVisualState)Enum.Parse(typeof(GUIVisualState), updateViewModel.State.ToString()) == GUIVisualState.FirstPendingRestart)
                    {
                        _logger.Info("GUI already updated.");
                        return true;
                    }
                }
                else
                {
                    updateViewModel.State = GUIUpdateProcessState.FirstPendingRestart;
                    // This differs from ShowUpdatesAppliedGUI only in the target state and the
                    // extra true argument to UpdateResult.
                    updateViewModel.UpdateResult = new UpdateResult(0, 0, 0, true);
                }
                return false;
            });

            if (guiAlreadyUpdated)
            {
                return;
            }

            ShowMainWindow();
            ToastResult = false;
        }

        /// <summary>
        /// Works the same way as ShowGUIRestart, but for the updates-applied state, and it does not
        /// change CanShowMainWindow.
        /// </summary>
        private void ShowUpdatesAppliedGUI()
        {
            IUpdateViewModel updateViewModel = App.Current.ViewModelLocator.UpdateViewModel;

            bool guiAlreadyUpdated = App.Current.Dispatcher.Invoke(() =>
            {
                if (App.Current.MainWindow != null && App.Current.MainWindow is MainWindow)
                {
                    if ((GUIVisualState)Enum.Parse(typeof(GUIVisualState), updateViewModel.State.ToString()) == GUIVisualState.UpdatesAppliedV3)
                    {
                        _logger.Info("GUI already updated.");
                        return true;
                    }
                }
                else
                {
                    updateViewModel.State = GUIUpdateProcessState.UpdatesAppliedV3;
                    updateViewModel.UpdateResult = new UpdateResult(0, 0, 0);
                }
                return false;
            });

            if (guiAlreadyUpdated)
            {
                return;
            }

            ShowMainWindow();
            ToastResult = false;
        }

        /// <summary>
        /// Brings an existing MainWindow to the front. It makes the window topmost, restores it
        /// from minimized, activates and shows it, then asks Win32 to foreground it by its window
        /// handle.
        /// </summary>
        private void ShowMainWindow()
        {
            App.Current.Dispatcher.Invoke(() =>
            {
                if (App.Current.MainWindow != null && App.Current.MainWindow is MainWindow)
                {
                    _logger.Info("Main Window  : Not null");
                    App.Current.MainWindow.Topmost = true;
                    App.Current.MainWindow.WindowState = WindowState.Normal;
                    App.Current.MainWindow.Activate();
                    App.Current.MainWindow.Show();

                    WinApi.SetForegroundWindow(new System.Windows.Interop.WindowInteropHelper(App.Current.MainWindow).Handle);
                }
            });
        }

        private void LaunchApp()
        {
            // The flag is set before showing, as in the other paths that surface the window.
            App.Current.CanShowMainWindow = true;
            ShowMainWindow();
        }

        /// <summary>
        /// This runs a full scan through GetApplicableUpdates. It returns true only when the scan
        /// succeeded and found at least one update, so a failed scan and an empty result both
        /// return false.
        /// </summary>
        public bool CanCreateToast()
        {
            try
            {
                GetApplicableUpdates();

                if (_availableUpdates != null)
                {
                    if (UpdateCount > 0)
                    {
                        return true;
                    }
                    else
                    {
                        _logger.Info("Cannot find any available update.");
                        return false;
                    }
                }
                else
                {
                    _logger.Info("Available update is null.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred.", ex);
                return false;
            }
        }

        /// <summary>
        /// Starts from an empty CustomNotificationXML that the client's value replaces. It returns
        /// null only when an exception reaches this method.
        /// </summary>
        public CustomNotificationXML GetCustomNotificationDetails()
        {
            try
            {
                CustomNotificationXML customNotification = new CustomNotificationXML();
                ILoader instanceHandler = new InstanceHandler(App.ApplicationInfo);
                instanceHandler.ExecuteClient(client =>
                {
                    customNotification = client.GetCustomNotificationDetails();
                });

                return customNotification;
            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred.", ex);
                return null;
            }
        }
    }
}
