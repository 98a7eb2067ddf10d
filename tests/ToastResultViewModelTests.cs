/*
 * Theory checking that assigning CommandId makes ToastResult true for the three dismiss ids and
 * false for an unknown id.
 */
using Torritix.RALTARIO.ViewModels.Concrete;
using Xunit;

namespace Torritix.RALTARIO.Tests
{
    public class ToastResultViewModelTests
    {
        [Theory]
        [InlineData("RemindLater", true)]
        [InlineData("OK", true)]
        [InlineData("Close", true)]
        [InlineData("NotACommand", false)]
        public void DismissIdsSetToastResult(string commandId, bool expected)
        {
            var viewModel = new ToastResultViewModel { ToastName = "UpdatesAvailable" };

            viewModel.CommandId = commandId;

            Assert.Equal(expected, viewModel.ToastResult);
        }
    }
}
