// Stand-in for the maker's update data library (Torritix.Asimov.Update): the data the update service returns.
using System;
using System.Collections.Generic;
using Torritix.Asimov.FrameworkCore;

namespace Torritix.Asimov.Update
{
    public class InventoryData
    {
        public Inventory Inventory { get; set; }
    }

    public class Inventory
    {
        public InventoryOperatingSystem OperatingSystem { get; set; }
        public List<InventoryDevice> DeviceList { get; set; } = new List<InventoryDevice>();
    }

    public class InventoryOperatingSystem
    {
        public string Version { get; set; }
        public string SpVersion { get; set; }
        public string Architecture { get; set; }
    }

    public enum ComponentType
    {
        Driver,
        Firmware,
        BIOS,
        Application,
        Extension,
        SoftwareComponent
    }

    public class InventoryApplication
    {
        public ComponentType ComponentType { get; set; }
        public string Version { get; set; }
        public string PackageVersion { get; set; }
    }

    public class InventoryDevice
    {
        public string Description { get; set; }
        public List<InventoryApplication> Application { get; set; } = new List<InventoryApplication>();
    }

    public class InventoryPciDevice : InventoryDevice
    {
        public string DeviceId { get; set; }
    }

    public class InventoryAcpiPnpDevice : InventoryDevice
    {
        public string HardwareId { get; set; }
    }

    public class InventoryComponentDevice : InventoryDevice
    {
        public string ServiceTag { get; set; }
    }

    public class InventoryApplicationComponentDevice : InventoryDevice
    {
        public string PackageFamilyName { get; set; }
    }

    public class InventoryExtensionDevice : InventoryDevice
    {
        public string ExtensionID { get; set; }
    }

    public class InventorySoftwareComponentDevice : InventoryDevice
    {
        public string SoftwareComponentClassID { get; set; }
    }

    public class TorritixUpdatePackageInfo
    {
        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Type { get; set; }
        public bool IsCritical { get; set; }
    }

    public class OperationProgress
    {
        public string Stage { get; set; }
        public float Completion { get; set; }
    }

    public class UpdatesDownloadResult
    {
    }

    public class ExtendedUpdatesApplyResult
    {
    }

    public class ExtendedApplicableUpdatesData
    {
        public List<TorritixUpdatePackageInfo> PdkUpdates { get; set; }
    }

    public class CustomNotificationXML
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }

    public class FilterCriteria
    {
        public List<string> UpdateTypes { get; set; }
    }

    public class LogEntry
    {
        public DateTime Timestamp { get; set; }
        public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }

    public enum LogDataProcess
    {
        Interactive,
        Scheduled,
        OnDemand
    }

    public class RemoteDownloadException : Exception
    {
        public static bool IsRemoteDownloadException(Exception exception, out string message)
        {
            return ExceptionUtility.CheckExceptionType<RemoteDownloadException>(exception, out message);
        }
    }

    public class UpdateOperationCancellationException : Exception
    {
    }
}
