/*
 * This is the base for the update history tab: HistoryDetail is the bound list, and GetHistory
 * hands subclasses the service's raw log entries to build it from. MainWindow calls Initialize
 * each time the history tab is selected.
 */
using Torritix.Asimov.Logger;
using Torritix.Asimov.Update;
using Torritix.App.Core.ServiceAccessor;
using Torritix.Clarity.MVVM;
using Torritix.GUI.Core.Extensions;
using System.Collections.Generic;

namespace Torritix.RALTARIO.ViewModels.Base
{
    public abstract class UpdateHistoryViewModelBase : ViewModel
    {
        protected static readonly ILog _logger = LogManager.GetLogger(typeof(UpdateHistoryViewModelBase));

        private List<UpdateHistoryItem> _historyDetail;

        public List<UpdateHistoryItem> HistoryDetail
        {
            get { return _historyDetail; }
            set { _historyDetail = value; RaisePropertyChanged(); }
        }

        public abstract void Initialize();

        protected List<LogEntry> GetHistory()
        {
            // The result stays null unless the callback runs and assigns it before ExecuteClient
            // returns, or when the client itself gives null, so callers must handle null.
            List<LogEntry> history = null;
            ILoader instanceHandler = new InstanceHandler(App.ApplicationInfo);
            instanceHandler.ExecuteClient(client =>
            {
                history = client.GetUpdateHistory();
            });
            return history;
        }
    }
}
