// Stand-in for the maker's application library (Torritix.App.Core): ApplicationInfo, the service accessor
// that hands the update service client to a caller, and ScanUtil.
using System;
using System.Threading.Tasks;
using Torritix.Asimov.Logger;
using Torritix.Asimov.Update;
using Torritix.Asimov.UpdateClient;

namespace Torritix.App.Core
{
    public class ApplicationInfo
    {
        public ApplicationInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Torritix.App.Core.ServiceAccessor
{
    public interface ILoader
    {
        void ExecuteClient(Action<UpdateServiceClient> action);
        Task ExecuteClientTask(Action<UpdateServiceClient> action);
    }

    public class InstanceHandler : ILoader
    {
        public InstanceHandler(ApplicationInfo applicationInfo)
        {
        }

        public void ExecuteClient(Action<UpdateServiceClient> action)
        {
            action(new UpdateServiceClient());
        }

        public Task ExecuteClientTask(Action<UpdateServiceClient> action)
        {
            return Task.Run(() => ExecuteClient(action));
        }
    }
}

namespace Torritix.App.Core.Utilities
{
    public static class ScanUtil
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ScanUtil));

        public static void LogExtendedScanResults(ExtendedApplicableUpdatesData data)
        {
            if (data?.PdkUpdates == null)
            {
                _logger.Info("The scan found no results.");
                return;
            }

            _logger.Info($"The scan found {data.PdkUpdates.Count} updates.");
            data.PdkUpdates.ForEach(update => _logger.Info($"{update.Type} {update.Name} {update.Version} critical: {update.IsCritical}"));
        }
    }
}
