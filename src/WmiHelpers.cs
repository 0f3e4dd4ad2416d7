/*
 * Queries WMI for the smart card reader devices and turns the properties of a WMI object into a
 * name-to-value dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Valvavan.VscManagement
{
    static class WmiHelpers
    {
        public static List<ManagementObject> WmiGetScReaderList()
        {
            const string smartCardReaderClassGuid = "50dd5230-ba8a-11d1-bf5d-0000f805f530";
            // The doubled braces in the interpolated string produce literal braces, so the GUID is
            // compared in its braced form.
            using (var searcher = new ManagementObjectSearcher($"SELECT * FROM Win32_PnPEntity WHERE ClassGuid = '{{{smartCardReaderClassGuid}}}'"))
            using (var managementObjects = searcher.Get())
            {
                // ToList copies the objects out before the result collection and searcher are
                // disposed.
                return managementObjects.OfType<ManagementObject>().ToList();
            }
        }

        public static Dictionary<string, object> PDCToDictionary(PropertyDataCollection properties)
        {
            var result = new Dictionary<string, object>();

            // If a property name repeats, the later value overwrites the earlier one.
            foreach (var property in properties)
                result[property.Name] = property.Value;

            return result;
        }
    }
}
