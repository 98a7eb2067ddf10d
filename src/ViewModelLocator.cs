/*
 * Creating the locator builds one instance of each view model; App.OnStartup creates it.
 * MainWindow binds to it, and App and MainWindow reach the same instances through its properties,
 * so view model state lasts across tab switches.
 */
using Torritix.RALTARIO.ViewModels.Base;
using Torritix.RALTARIO.ViewModels.Concrete;
using Torritix.RALTARIO.ViewModels.Interface;

namespace Torritix.RALTARIO.ViewModels
{
    public class ViewModelLocator
    {
        public IUpdateViewModel UpdateViewModel { get; } = new UpdateViewModel();
        public SystemDetailsViewModelBase SystemDetailsViewModel { get; } = new SystemDetailsViewModel();
        public UpdateHistoryViewModelBase UpdateHistoryViewModel { get; } = new UpdateHistoryViewModel();
        public IToastResultViewModel ToastResultViewModel { get; } = new ToastResultViewModel();
    }
}
