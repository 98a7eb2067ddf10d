/*
 * This is the contract of the update screen's view model. In UpdateViewModel,
 * CheckForUpdatesCommand puts the service packages in UpdatesFromService, MapComponentInfoList
 * turns them into ComponentInfo items, and DetermineUpdates_Complete keeps those of
 * GetFilterCriteria's types as AvailableUpdates, while State and Activity track progress.
 */
using Torritix.Asimov.Update;
using Torritix.GUI.Core.Constants;
using System.Collections.Generic;
using System.Windows.Input;

namespace Torritix.RALTARIO.ViewModels.Interface
{
    public interface IUpdateViewModel
    {
        GUIUpdateProcessState State { get; set; }
        ActivityState Activity { get; set; }
        List<TorritixUpdatePackageInfo> UpdatesFromService { get; set; }
        List<ComponentInfo> AvailableUpdates { get; }
        UpdateResult UpdateResult { get; set; }
        ICommand CheckForUpdatesCommand { get; }
        ICommand SystemRestartCommand { get; }

        void DetermineUpdates_Complete(List<ComponentInfo> components);
        List<ComponentInfo> MapComponentInfoList(List<TorritixUpdatePackageInfo> updates);
        FilterCriteria GetFilterCriteria();
    }
}
