/*
 * This file runs the update check behind the update screen. CheckForUpdates marks the view busy,
 * asks the update service for applicable packages inside a client task, maps them to ComponentInfo
 * items, and passes them to DetermineUpdates_Complete, which keeps the types named in the user
 * settings and marks the check done. Any failure during the check is logged and puts the view back
 * to IdleNeutral. State and Activity are the values the view watches for progress.
 */
using Torritix.Asimov.Logger;
using Torritix.Asimov.Update;
using Torritix.Asimov.UserSettings.Configuration;
using Torritix.App.Core.ServiceAccessor;
using Torritix.Clarity.MVVM;
using Torritix.RALTARIO.ViewModels.Interface;
using Torritix.GUI.Core.Constants;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace Torritix.RALTARIO.ViewModels.Concrete
{
    /// <summary>
    /// Checks for updates through the update service, keeps those of the update types in the settings,
    /// and restarts the computer.
    /// </summary>
    public sealed class UpdateViewModel : ViewModel, IUpdateViewModel
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(UpdateViewModel));

        private GUIUpdateProcessState _state;
        private ActivityState _activity;
        private List<ComponentInfo> _availableUpdates;
        private UpdateResult _updateResult;

        public UpdateViewModel()
        {
            CheckForUpdatesCommand = new RelayCommand(CheckForUpdates);
            // shutdown.exe with /r /t 0 restarts Windows with a zero-second delay. Process.Start
            // returns as soon as the tool has started.
            SystemRestartCommand = new RelayCommand(() => Process.Start("shutdown.exe", "/r /t 0"));
        }

        public GUIUpdateProcessState State
        {
            get { return _state; }
            set { _state = value; RaisePropertyChanged(); }
        }

        public ActivityState Activity
        {
            get { return _activity; }
            set { _activity = value; RaisePropertyChanged(); }
        }

        public List<ComponentInfo> AvailableUpdates
        {
            get { return _availableUpdates; }
            private set { _availableUpdates = value; RaisePropertyChanged(); }
        }

        public UpdateResult UpdateResult
        {
            get { return _updateResult; }
            set { _updateResult = value; RaisePropertyChanged(); }
        }

        public List<TorritixUpdatePackageInfo> UpdatesFromService { get; set; }

        public ICommand CheckForUpdatesCommand { get; }
        public ICommand SystemRestartCommand { get; }

        public FilterCriteria GetFilterCriteria()
        {
            // A new object is built on each call. CheckForUpdates sends it to the service with the
            // request, and DetermineUpdates_Complete filters by its types again locally.
            return new FilterCriteria { UpdateTypes = Settings.UpdateFilter.UpdateTypes };
        }

        public List<ComponentInfo> MapComponentInfoList(List<TorritixUpdatePackageInfo> updates)
        {
            // This gives one item per package, in the same order. The Guid is stored as text in
            // its default hyphenated form, and a null list throws.
            return updates.Select(update => new ComponentInfo
            {
                SoftwareComponent = new SoftwareComponent
                {
                    Identifier = update.Identifier.ToString(),
                    Name = update.Name,
                    Version = update.Version,
                    Type = update.Type,
                    IsCritical = update.IsCritical
                }
            }).ToList();
        }

        /// <summary>Keeps the components of the update types in the filter criteria.</summary>
        public void DetermineUpdates_Complete(List<ComponentInfo> components)
        {
            List<string> updateTypes = GetFilterCriteria().UpdateTypes;
            // Contains is an exact, case-sensitive match. For example, with types ["BIOS",
            // "Driver"], components typed BIOS, driver and Application leave only the BIOS one.
            AvailableUpdates = components.Where(component => updateTypes.Contains(component.SoftwareComponent.Type)).ToList();
            // AvailableUpdates is set before Activity and State change, so anything that reacts to
            // DetermineUpdatesDone already sees the new list.
            Activity = ActivityState.None;
            State = GUIUpdateProcessState.DetermineUpdatesDone;
        }

        /// <summary>
        /// This is async void so that the RelayCommand can start it. It returns to the caller at
        /// the first await, and when it is started from the UI, the rest resumes on the UI thread,
        /// so the property notifications are raised there.
        /// </summary>
        private async void CheckForUpdates()
        {
            State = GUIUpdateProcessState.PreDetermineUpdatesInitV2;
            Activity = ActivityState.DetermineUpdates;
            try
            {
                ExtendedApplicableUpdatesData applicableUpdates = null;
                ILoader instanceHandler = new InstanceHandler(App.ApplicationInfo);
                // If the callback leaves applicableUpdates null, reading PdkUpdates throws. That
                // exception, like a failure inside the awaited task, ends in the catch below.
                await instanceHandler.ExecuteClientTask(client =>
                {
                    applicableUpdates = client.GetApplicableUpdatesDataAsync(CancellationToken.None,
                        new Progress<OperationProgress>(), GetFilterCriteria(), null, null, null, false).Result;
                });

                UpdatesFromService = applicableUpdates.PdkUpdates;
                DetermineUpdates_Complete(MapComponentInfoList(UpdatesFromService));
            }
            catch (Exception ex)
            {
                _logger.Error("Error occurred while checking for updates.", ex);
                Activity = ActivityState.None;
                // Both values return to idle so the view leaves its busy state, while
                // AvailableUpdates keeps the list from the last successful check.
                State = GUIUpdateProcessState.IdleNeutral;
            }
        }
    }
}
