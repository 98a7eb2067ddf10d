/*
 * This is the base for the system details tab: it holds the rows, a loading flag and a warning
 * text for the view, and each setter notifies the view through RaisePropertyChanged even when the
 * value is unchanged. MainWindow calls GetInventoryData each time the tab is selected, and the
 * subclass fills these properties.
 */
using Torritix.Asimov.Logger;
using Torritix.Clarity.MVVM;
using Torritix.GUI.Core.Extensions;
using System.Collections.Generic;

namespace Torritix.RALTARIO.ViewModels.Base
{
    public abstract class SystemDetailsViewModelBase : ViewModel
    {
        /// <summary>
        /// Because it is static, every subclass shares this one logger, which is created for the
        /// base type.
        /// </summary>
        protected static readonly ILog _logger = LogManager.GetLogger(typeof(SystemDetailsViewModelBase));

        private List<SystemDetailsEntryItem> _detailListing;
        private bool _isLoading;
        private string _inventoryScanWarningMessage;

        public List<SystemDetailsEntryItem> DetailListing
        {
            get { return _detailListing; }
            set { _detailListing = value; RaisePropertyChanged(); }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; RaisePropertyChanged(); }
        }

        public string InventoryScanWarningMessage
        {
            get { return _inventoryScanWarningMessage; }
            set { _inventoryScanWarningMessage = value; RaisePropertyChanged(); }
        }

        public abstract void GetInventoryData();
    }
}
