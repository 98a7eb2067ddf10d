/*
 * Checks that finishing an update scan keeps, in input order, only packages whose type is in the
 * configured list, and that the critical filter then yields one package. The packages go through
 * MapComponentInfoList into DetermineUpdates_Complete, and the results are read from State,
 * AvailableUpdates and ToComponentInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Asimov.Update;
using Torritix.Asimov.UserSettings.Configuration;
using Torritix.GUI.Core.Constants;
using Torritix.RALTARIO.ViewModels.Concrete;
using Torritix.RALTARIO.ViewModels.Extensions;
using Xunit;

namespace Torritix.RALTARIO.Tests
{
    public class UpdateViewModelTests
    {
        [Fact]
        public void ScanResultsKeepTheSettingsUpdateTypesAndCriticalOnesPassOn()
        {
            // Takes the first configured type, so the test follows appSettings; with the stub's
            // default list that is BIOS.
            string updateType = Settings.UpdateFilter.UpdateTypes[0];
            var packages = new List<TorritixUpdatePackageInfo>
            {
                new TorritixUpdatePackageInfo { Identifier = Guid.NewGuid(), Name = "critical", Type = updateType, IsCritical = true },
                new TorritixUpdatePackageInfo { Identifier = Guid.NewGuid(), Name = "optional", Type = updateType },
                new TorritixUpdatePackageInfo { Identifier = Guid.NewGuid(), Name = "filtered", Type = "NotAnUpdateType", IsCritical = true }
            };
            var viewModel = new UpdateViewModel();

            viewModel.DetermineUpdates_Complete(viewModel.MapComponentInfoList(packages));

            Assert.Equal(GUIUpdateProcessState.DetermineUpdatesDone, viewModel.State);
            Assert.Equal(new[] { "critical", "optional" }, viewModel.AvailableUpdates.Select(update => update.SoftwareComponent.Name));
            // Assert.Single fails unless exactly one item comes back, so the critical package of
            // an unlisted type must not return here.
            var critical = Assert.Single(viewModel.AvailableUpdates.ToComponentInfo(filteredCriticalUpdates: true));
            Assert.Equal(packages[0].Identifier.ToString(), critical.SoftwareComponent.Identifier);
        }
    }
}
