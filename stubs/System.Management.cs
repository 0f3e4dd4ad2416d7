// Stand-in for Windows' WMI (the System.Management package), which does not run off Windows. It
// holds only the members that src/ calls and answers every query from the device list file that
// the vscm.unmanaged stand-in writes: one smart card reader a line, five fields separated by tabs.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string queryString)
        {
        }

        /// <summary>
        /// The smart card readers in the device list, the one class that src/ queries. No file means
        /// no readers.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            var path = Path.Combine(Path.GetTempPath(), "vscm-devices.txt");
            var lines = File.Exists(path) ? File.ReadAllLines(path, Encoding.UTF8) : new string[0];

            return new ManagementObjectCollection(lines.Select(line => new ManagementObject(line.Split('\t'))).ToList());
        }

        /// <summary>
        /// Holds nothing to release: the device list is read whole in Get().
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        public PropertyDataCollection Properties { get; }

        internal ManagementObject(string[] fields)
        {
            bool present;
            Properties = new PropertyDataCollection(new List<PropertyData>
            {
                new PropertyData("DeviceID", fields[0]),
                new PropertyData("Name", fields[1]),
                new PropertyData("Description", fields[2]),
                new PropertyData("Manufacturer", fields[3]),
                new PropertyData("Present", bool.TryParse(fields[4], out present) ? (object)present : null)
            });
        }
    }

    public class PropertyDataCollection
    {
        private readonly List<PropertyData> properties;

        internal PropertyDataCollection(List<PropertyData> properties)
        {
            this.properties = properties;
        }

        public IEnumerator<PropertyData> GetEnumerator()
        {
            return properties.GetEnumerator();
        }
    }

    public class PropertyData
    {
        public string Name { get; }

        public object Value { get; }

        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
