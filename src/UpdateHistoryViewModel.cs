/*
 * Builds the update-history list shown to the user from log entries returned by GetHistory. The
 * list is loaded in the constructor and again on every Initialize. The entries are reversed, and
 * each one becomes a display item with its name, type, timestamp, version and an on-demand flag. A
 * failure anywhere in loading publishes null instead of a partial list.
 */
using Torritix.Asimov.Logger;
using Torritix.Asimov.Update;
using Torritix.RALTARIO.ViewModels.Base;
using Torritix.RALTARIO.ViewModels.Extensions;
using Torritix.GUI.Core.Constants;
using Torritix.GUI.Core.Extensions;
using System;
using System.Collections.Generic;

namespace Torritix.RALTARIO.ViewModels.Concrete
{
    public sealed class UpdateHistoryViewModel : UpdateHistoryViewModelBase
    {
        public UpdateHistoryViewModel()
        {
            LoadHistoryData();
        }

        public override void Initialize()
        {
            LoadHistoryData();
        }

        private void LoadHistoryData()
        {
            var updateHistory = new List<UpdateHistoryItem>();
            try
            {
                List<LogEntry> logEntries = GetHistory();
                // Reverse changes the returned list in place, so items appear in the opposite
                // order from GetHistory.
                logEntries.Reverse();
                logEntries.ForEach
                    (entry =>
                    {
                        updateHistory.Add(MakeHistoryItem(entry));
                    }
                );
            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred.", ex);
                // Null rather than the items added so far, so a failed load never shows a
                // truncated history.
                updateHistory = null;
            }

            HistoryDetail = updateHistory;
        }

        private UpdateHistoryItem MakeHistoryItem(LogEntry entry)
        {
            var historyItem = new UpdateHistoryItem();
            try
            {
                // A missing key leaves the out value null, so the item field is simply left null.
                entry.Data.TryGetValue("Name", out string appName);
                historyItem.Title = appName;

                entry.Data.TryGetValue("UpdateType", out string updateType);
                historyItem.Type = updateType;

                historyItem.DateUpdated = entry.Timestamp;

                entry.Data.TryGetValue("VendorVersion", out string version);
                historyItem.Version = version;

                // Process counts as advanced driver restore only when its value equals the name of
                // LogDataProcess.OnDemand.
                if (entry.Data.ContainsKey("Process"))
                    historyItem.IsAdvDrvRestoreUpdate = entry.Data["Process"].Equals(LogDataProcess.OnDemand.ToString());
                else
                    historyItem.IsAdvDrvRestoreUpdate = false;

            }
            catch (Exception ex)
            {
                // On an exception, the fields filled so far are kept and the item is still
                // returned.
                _logger.Error("Error Occurred.", ex);
            }

            return historyItem;
        }

    }
}
