/*
 * App.OnStartup sets ToastName and CommandId from the arguments, then either reads ToastResult or
 * checks CanCreateToast before it uses UpdateCount and the notification details.
 */
using Torritix.Asimov.Update;

namespace Torritix.RALTARIO.ViewModels.Interface
{
    public interface IToastResultViewModel
    {
        string ToastName { get; set; }
        string CommandId { get; set; }
        int UpdateCount { get; }
        bool ToastResult { get; }

        bool CanCreateToast();
        CustomNotificationXML GetCustomNotificationDetails();
    }
}
