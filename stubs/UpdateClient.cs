// Stand-in for the update service client (Torritix.Asimov.UpdateClient). The real service is a Windows service
// that inventories the computer and finds, downloads and applies updates; this one keeps the state of the
// computer it stands in for in UpdateService.json beside the program: the inventory, the applicable updates,
// the downloaded ones, the history and the custom notification.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Torritix.Asimov.Update;

namespace Torritix.Asimov.UpdateClient
{
    public class UpdateServiceClient
    {
        private static readonly object _stateLock = new object();
        private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented
        };

        private sealed class ServiceState
        {
            public Inventory Inventory { get; set; }
            public List<TorritixUpdatePackageInfo> Updates { get; set; } = new List<TorritixUpdatePackageInfo>();
            public HashSet<Guid> Downloaded { get; set; } = new HashSet<Guid>();
            public List<LogEntry> History { get; set; } = new List<LogEntry>();
            public CustomNotificationXML Notification { get; set; }
        }

        private static T UseState<T>(Func<ServiceState, T> work, bool save = false)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateService.json");
            lock (_stateLock)
            {
                var state = JsonConvert.DeserializeObject<ServiceState>(File.ReadAllText(path), _jsonSettings);
                T result = work(state);
                if (save)
                {
                    File.WriteAllText(path, JsonConvert.SerializeObject(state, _jsonSettings));
                }
                return result;
            }
        }

        public Task<InventoryData> GetInventoryDataAsync(CancellationToken cancellationToken, IProgress<OperationProgress> progress)
        {
            return Task.Run(() => UseState(state => new InventoryData { Inventory = state.Inventory }), cancellationToken);
        }

        public Task<ExtendedApplicableUpdatesData> GetApplicableUpdatesDataAsync(CancellationToken cancellationToken,
            IProgress<OperationProgress> progress, FilterCriteria filterCriteria, object catalog, object source, object options, bool refresh)
        {
            return Task.Run(() => UseState(state => new ExtendedApplicableUpdatesData { PdkUpdates = state.Updates }), cancellationToken);
        }

        public Task<UpdatesDownloadResult> DownloadUpdatesAsync(List<TorritixUpdatePackageInfo> updates, CancellationToken cancellationToken,
            IProgress<OperationProgress> progress, object catalog, object source, object options)
        {
            return Task.Run(() => UseState(state =>
            {
                for (int index = 0; index < updates.Count; index++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    state.Downloaded.Add(updates[index].Identifier);
                    progress?.Report(new OperationProgress { Stage = "Download " + updates[index].Name, Completion = (index + 1f) / updates.Count });
                }
                return new UpdatesDownloadResult();
            }, save: true), cancellationToken);
        }

        public Task<ExtendedUpdatesApplyResult> ApplyUpdatesAsync(List<TorritixUpdatePackageInfo> updates, CancellationToken cancellationToken,
            bool autoReboot, IProgress<OperationProgress> progress, object catalog, object source, Dictionary<string, object> data = null)
        {
            return Task.Run(() => UseState(state =>
            {
                object scheduled = null;
                LogDataProcess process = data != null && data.TryGetValue("IS_SCHEDULED_ACTION", out scheduled) && true.Equals(scheduled)
                    ? LogDataProcess.Scheduled
                    : LogDataProcess.Interactive;
                foreach (var update in updates)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    progress?.Report(new OperationProgress { Stage = "Install " + update.Name });
                    state.History.Add(new LogEntry
                    {
                        Timestamp = DateTime.Now,
                        Data = new Dictionary<string, string>
                        {
                            { "Name", update.Name },
                            { "UpdateType", update.Type },
                            { "VendorVersion", update.Version },
                            { "Process", process.ToString() }
                        }
                    });
                    state.Updates.RemoveAll(applicable => applicable.Identifier == update.Identifier);
                    state.Downloaded.Remove(update.Identifier);
                }
                return new ExtendedUpdatesApplyResult();
            }, save: true), cancellationToken);
        }

        public CustomNotificationXML GetCustomNotificationDetails()
        {
            return UseState(state => state.Notification);
        }

        /// <summary>The history, oldest first.</summary>
        public List<LogEntry> GetUpdateHistory()
        {
            return UseState(state => state.History);
        }
    }
}
