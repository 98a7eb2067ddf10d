/*
 * These are the data shapes behind the update list: each ComponentInfo wraps one
 * SoftwareComponent, which UpdateViewModel.MapComponentInfoList fills from one service update
 * package.
 */
namespace Torritix.RALTARIO.ViewModels
{
    public class ComponentInfo
    {
        public SoftwareComponent SoftwareComponent { get; set; }
    }

    public class SoftwareComponent
    {
        public string Identifier { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Type { get; set; }
        public bool IsCritical { get; set; }
    }
}
