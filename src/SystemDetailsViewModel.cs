/*
 * Loads the machine's inventory through an update client and turns it into a list of rows for a
 * system-details view. It adds one row for the operating system and one row for each device of a
 * recognised inventory type. Each device row gets its component type, version and display text
 * from the shared helper, plus one identifying field chosen by the device's type. Failures are
 * sorted by exception type into a localized warning message. Whatever rows were collected,
 * possibly none, are always published to DetailListing when the method ends.
 */
using Torritix.Asimov.FrameworkCore;
using Torritix.Asimov.UpdateClient;
using Torritix.App.Core.ServiceAccessor;
using Torritix.RALTARIO.ViewModels.Base;
using Torritix.GUI.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Asimov.ServiceShell.Core;
using Torritix.Asimov.Update;
using Torritix.Asimov.WindowsManagement;
using System.Threading;

namespace Torritix.RALTARIO.ViewModels.Concrete
{
    public sealed class SystemDetailsViewModel : SystemDetailsViewModelBase
    {
        /// <summary>
        /// Rows are gathered into a local list and assigned to DetailListing only once, at the end.
        /// The list is cleared first, so the view shows nothing while loading. Because the method
        /// is async void, callers cannot await it or observe its exceptions.
        /// </summary>
        public override async void GetInventoryData()
        {
            List<SystemDetailsEntryItem> listSystemDetails = new List<SystemDetailsEntryItem>();
            // The null-conditional call means a DetailListing that was never assigned is simply
            // skipped.
            DetailListing?.Clear();

            try
            {
                InventoryData inventoryData = null;

                ILoader instanceHandler = new InstanceHandler(App.ApplicationInfo);

                // The loading flag covers only the client call; the OS and device rows below are
                // built after it is cleared.
                IsLoading = true;

                await instanceHandler.ExecuteClientTask(client =>
                {
                    // The lambda blocks on .Result inside the client task. CancellationToken.None
                    // means nothing here can cancel the scan, and the Progress instance has no
                    // handler attached, so progress reports are dropped.
                    inventoryData = client.GetInventoryDataAsync(CancellationToken.None,
                        new Progress<OperationProgress>()).Result;

                });
                IsLoading = false;

                // If the client returned no data or no Inventory, no rows are added; the warning
                // is set and an empty list is still published below.
                if (inventoryData != null && inventoryData.Inventory != null)
                {
                    string osInfo = string.Empty;

                    var inventoryOperatingSystem = inventoryData.Inventory.OperatingSystem;
                    if (inventoryOperatingSystem != null)
                    {
                        var detail = new SystemDetailsEntryItem();
                        // The caption comes from the WindowsManagement operating-system service.
                        // If that call yields nothing, osInfo stays empty and the localized
                        // fallback below is used.
                        new ServiceHandler<IWin32_OperatingSystem>(ServiceFactoryPool.Get("WindowsManagement.Principal")).ExecuteCommand(operatingSystemService =>
                        {
                            Win32_OperatingSystemModel osModel = operatingSystemService.Get();
                            osInfo = osModel.Caption;
                        }, 3);
                        detail.ComponentType = App.LoadResource<string>("localSysDetailsOS");

                        // For example, Version "10.0" with SpVersion "1" gives "10.0(SP 1)". With
                        // no service pack, a null Version becomes an empty string.
                        if (string.IsNullOrWhiteSpace(inventoryOperatingSystem.SpVersion))
                        {
                            detail.Version = inventoryOperatingSystem.Version ?? "";
                        }
                        else
                        {
                            detail.Version = inventoryOperatingSystem.Version + "(SP " + inventoryOperatingSystem.SpVersion + ")";

                        }

                        if (string.IsNullOrWhiteSpace(osInfo))
                        {
                            osInfo = App.LoadResource<string>("localMicrosoftWindows");
                        }
                        // For example, a caption "Windows 11 Pro" with Architecture "x64" gives
                        // "Windows 11 Pro (x64)".
                        detail.Display = $"{osInfo} ({inventoryOperatingSystem.Architecture})";

                        listSystemDetails.Add(detail);

                    }

                    // Devices are tested against the type patterns in order and the first match
                    // wins; a device matching none of them adds no row. A null DeviceList throws
                    // here and ends up in the general catch, with the OS row already collected.
                    foreach (var device in inventoryData.Inventory.DeviceList)
                    {
                        if (device is InventoryPciDevice pciDevice)
                        {
                            // Each branch builds the common fields the same way and differs only
                            // in the single identifying property copied onto the row.
                            UpdateDeviceDetailsInfo(pciDevice, out SystemDetailsEntryItem deviceDetails);
                            deviceDetails.Device = pciDevice.DeviceId;
                            listSystemDetails.Add(deviceDetails);
                        }
                        else if (device is InventoryAcpiPnpDevice acpiDevice)
                        {
                            UpdateDeviceDetailsInfo(acpiDevice, out SystemDetailsEntryItem deviceDetails);
                            deviceDetails.HardwareID = acpiDevice.HardwareId;
                            listSystemDetails.Add(deviceDetails);
                        }
                        else if (device is InventoryComponentDevice componentDevice)
                        {
                            UpdateDeviceDetailsInfo(componentDevice, out SystemDetailsEntryItem deviceDetails);
                            deviceDetails.ServiceTag = componentDevice.ServiceTag;
                            listSystemDetails.Add(deviceDetails);
                        }
                        else if (device is InventoryApplicationComponentDevice applicationDevice)
                        {
                            UpdateDeviceDetailsInfo(applicationDevice, out SystemDetailsEntryItem deviceDetails);
                            deviceDetails.PackageFamilyName = applicationDevice.PackageFamilyName;
                            listSystemDetails.Add(deviceDetails);
                        }
                        else if (device is InventoryExtensionDevice extensionDevice)
                        {
                            UpdateDeviceDetailsInfo(extensionDevice, out SystemDetailsEntryItem deviceDetails);
                            deviceDetails.ExtensionID = extensionDevice.ExtensionID;
                            listSystemDetails.Add(deviceDetails);
                        }
                        else if (device is InventorySoftwareComponentDevice softwareDevice)
                        {
                            UpdateDeviceDetailsInfo(softwareDevice, out SystemDetailsEntryItem deviceDetails);
                            deviceDetails.SoftwareComponentClassID = softwareDevice.SoftwareComponentClassID;
                            listSystemDetails.Add(deviceDetails);
                        }
                    }
                }
                else
                {
                    // This branch is reached only when the client call succeeded but gave no
                    // usable inventory.
                    _logger.Error("Unable to retrieve system inventory information");
                    InventoryScanWarningMessage = App.LoadResource<string>("localScanSystemNotSupportedByAvailableCatalogs");
                }
            }
            catch (ServiceBusyException serviceBusy)
            {
                // The specific catches map each known failure to its own warning resource; the
                // busy and blocked cases share the same message.
                _logger.Error(serviceBusy.Message, serviceBusy);
                InventoryScanWarningMessage = App.LoadResource<string>("localInventoryCollectorServiceBusyWarning");
            }
            catch (RemoteDownloadException remoteBusy)
            {
                _logger.Error(remoteBusy.Message, remoteBusy);
                InventoryScanWarningMessage = App.LoadResource<string>("localNetworkConnectionErrorMessage");

            }
            catch (OperationCanceledException ope)
            {
                _logger.Error(ope.Message, ope);
                InventoryScanWarningMessage = App.LoadResource<string>("localCancelling");
            }
            catch (ServiceBlockedException serviceBlock)
            {
                _logger.Error(serviceBlock.Message, serviceBlock);
                InventoryScanWarningMessage = App.LoadResource<string>("localInventoryCollectorServiceBusyWarning");
            }
            catch (AggregateException aex)
            {
                // Blocking on .Result wraps task failures in an AggregateException, so the inner
                // exception is checked here. Cancellation is logged as information rather than as
                // an error.
                if (aex.InnerException is UpdateOperationCancellationException)
                {
                    InventoryScanWarningMessage = App.LoadResource<string>("localOperationCancelledInfo");
                    _logger.Info("Service operation has been canceled. Service is available now.");

                }
                else
                {
                    InventoryScanWarningMessage = App.LoadResource<string>("localProblemCheckingOperationProgressWarning");
                    _logger.Error("Error occurred while checking if the service operation has completed.", aex);
                    _logger.Warn("Exiting checking for service busy state.");
                }
            }
            catch (Exception ex)
            {
                string errmsg = string.Empty;

                // A generic exception that wraps another is unwrapped by helper checks, in the
                // same order as the specific catches above. Each helper can write a readable
                // message into errmsg for the log.
                if (ex.InnerException != null)
                {
                    if (ServiceBusyException.IsServiceBusyException(ex, out errmsg))
                    {
                        _logger.Error(errmsg, ex);
                        InventoryScanWarningMessage = App.LoadResource<string>("localInventoryCollectorServiceBusyWarning");
                    }
                    else if (RemoteDownloadException.IsRemoteDownloadException(ex, out errmsg))
                    {
                        _logger.Error(errmsg, ex);
                        InventoryScanWarningMessage = App.LoadResource<string>("localNetworkConnectionErrorMessage");
                    }
                    else if (ExceptionUtility.CheckExceptionType<OperationCanceledException>(ex, out errmsg))
                    {
                        _logger.Error(errmsg, ex);
                        InventoryScanWarningMessage = App.LoadResource<string>("localCancelling");
                    }
                    else if (ServiceBlockedException.IsExceptionServiceInit(ex))
                    {
                        _logger.Error(ex.Message, ex);
                        InventoryScanWarningMessage = App.LoadResource<string>("localInventoryCollectorServiceBusyWarning");
                    }
                    else
                    {
                        _logger.Error(errmsg, ex);
                        InventoryScanWarningMessage = App.LoadResource<string>("localSysDetailsNoInventory");
                    }
                }
                else
                {
                    _logger.Error(ex.Message, ex);
                    InventoryScanWarningMessage = App.LoadResource<string>("localSysDetailsNoInventory");
                }

            }
            // This is set again because an exception thrown during the client call skips the reset
            // just after it.
            IsLoading = false;
            // The list is published on every path, so rows added before an exception in the device
            // loop still appear.
            DetailListing = listSystemDetails;

        }

        /// <summary>
        /// Fills the fields shared by every device row, reading only the first entry of the
        /// device's Application list. That list must hold at least one entry, or First() throws.
        /// </summary>
        private static void UpdateDeviceDetailsInfo(InventoryDevice inventoryDevice, out SystemDetailsEntryItem deviceDetails)
        {
            deviceDetails = new SystemDetailsEntryItem();

            var componentType = inventoryDevice.Application.First().ComponentType.ToString();
            // The component type name selects a resource key, such as "localSysDetails" +
            // "Driver". TryFindResource returns null when the key is missing, and the raw enum
            // name is kept in that case.
            var componentTypeLocalization = (string)App.Current.TryFindResource("localSysDetails" + componentType);
            if (componentTypeLocalization != null)
            {
                componentType = componentTypeLocalization;
            }

            deviceDetails.ComponentType = componentType;
            // A PackageVersion of "0" is treated as absent. For example, PackageVersion "0" with
            // Version "1.2.3" gives "1.2.3", while PackageVersion "5.1" gives "5.1".
            deviceDetails.Version = inventoryDevice.Application.First().PackageVersion == "0"
                  ? inventoryDevice.Application.First().Version
                  : inventoryDevice.Application.First().PackageVersion;
            deviceDetails.Display = inventoryDevice.Description;
        }
    }
}
