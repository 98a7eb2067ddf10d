// Stand-in for the maker's WMI library (Torritix.Asimov.WindowsManagement): the operating system service,
// which asks WMI's Win32_OperatingSystem through System.Management (real on Windows).
using System.Management;

namespace Torritix.Asimov.WindowsManagement
{
    public class Win32_OperatingSystemModel
    {
        public string Caption { get; set; }
    }

    public interface IWin32_OperatingSystem
    {
        Win32_OperatingSystemModel Get();
    }

    public class Win32_OperatingSystemService : IWin32_OperatingSystem
    {
        public Win32_OperatingSystemModel Get()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (var results = searcher.Get())
            {
                foreach (ManagementBaseObject operatingSystem in results)
                {
                    return new Win32_OperatingSystemModel { Caption = (string)operatingSystem["Caption"] };
                }
            }

            return new Win32_OperatingSystemModel();
        }
    }
}
