// Stand-in for the maker's GUI library (Torritix.GUI.Core): the GUI state enums, the list items, WinApi,
// and ToastNotifier, a stand-in for the Windows notification platform, which writes the notification to the log.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Torritix.Asimov.Logger;
using Torritix.Asimov.Update;

namespace Torritix.GUI.Core.Constants
{
    public enum ActivityState
    {
        None,
        DetermineUpdates
    }

    public enum GUIUpdateProcessState
    {
        IdleNeutral,
        PreDetermineUpdatesInitV2,
        DetermineUpdatesDone,
        UpdatesAppliedV3,
        FirstPendingRestart
    }

    // The names of GUIUpdateProcessState, in the same order, with ApplyUpdatesDone added.
    public enum GUIVisualState
    {
        IdleNeutral,
        PreDetermineUpdatesInitV2,
        DetermineUpdatesDone,
        ApplyUpdatesDone,
        UpdatesAppliedV3,
        FirstPendingRestart
    }
}

namespace Torritix.GUI.Core.Extensions
{
    public class SystemDetailsEntryItem
    {
        public string ComponentType { get; set; }
        public string Version { get; set; }
        public string Display { get; set; }
        public string Device { get; set; }
        public string HardwareID { get; set; }
        public string ServiceTag { get; set; }
        public string PackageFamilyName { get; set; }
        public string ExtensionID { get; set; }
        public string SoftwareComponentClassID { get; set; }
    }

    public class UpdateHistoryItem
    {
        public string Title { get; set; }
        public string Type { get; set; }
        public DateTime DateUpdated { get; set; }
        public string Version { get; set; }
        public bool IsAdvDrvRestoreUpdate { get; set; }
    }
}

namespace Torritix.GUI.Core.Interop
{
    public static class WinApi
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }

    public static class ToastNotifier
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ToastNotifier));

        /// <summary>
        /// Nothing appears on screen here, unlike a Windows notification, which shows its buttons
        /// to the user. The logged command line is the two-argument form that App.OnStartup reads
        /// as ToastName and CommandId.
        /// </summary>
        public static void Show(string toastName, int updateCount, CustomNotificationXML details)
        {
            _logger.Info($"Notification {toastName}: {details?.Title} - {details?.Message} ({updateCount} updates). " +
                $"A button press runs: \"{Assembly.GetEntryAssembly()?.Location}\" {toastName} <CommandId>");
        }
    }
}
