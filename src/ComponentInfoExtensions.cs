using System.Collections.Generic;
using System.Linq;

namespace Torritix.RALTARIO.ViewModels.Extensions
{
    public static class ComponentInfoExtensions
    {
        /// <summary>All the components, or only the critical ones when filteredCriticalUpdates is set.</summary>
        public static List<ComponentInfo> ToComponentInfo(this IEnumerable<ComponentInfo> components, bool filteredCriticalUpdates)
        {
            return components.Where(component => !filteredCriticalUpdates || component.SoftwareComponent.IsCritical).ToList();
        }
    }
}
