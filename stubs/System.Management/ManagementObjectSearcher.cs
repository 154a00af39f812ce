// Stand-in for System.Management (WMI), which Mono only stubs (Get() throws NotImplementedException).
// Built as System.Management 4.0.0.0, delay-signed with the public key of Mono's own copy, and put
// beside an exe or test assembly that uses iolib, so Mono loads it in place of the GAC one. It has
// only what iolib's DeviceSearcher binds to and answers its Win32_PnPEntity query from the ports
// that running device stand-ins (stubs/DeviceStandIn) registered: one "<port name>.device" file per
// port in the stand-ins' directory ($DEVICE_STANDIN_DIR, else <temp>/device-standin), holding the
// device name. Caption "<device name> (<port>)",
// Description "<device name>". A registration whose port link is gone is skipped.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        /// <summary>The directory where device stand-ins register their ports: $DEVICE_STANDIN_DIR, else &lt;temp&gt;/device-standin.</summary>
        public static string RegistryDirectory => Environment.GetEnvironmentVariable("DEVICE_STANDIN_DIR") ?? Path.Combine(Path.GetTempPath(), "device-standin");

        readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            if (!queryString.Contains("Win32_PnPEntity"))
                throw new NotSupportedException(queryString);
            var found = new List<ManagementBaseObject>();
            if (Directory.Exists(RegistryDirectory))
            {
                foreach (var file in Directory.GetFiles(RegistryDirectory, "*.device"))
                {
                    string port = "/dev/" + Path.GetFileNameWithoutExtension(file);
                    if (!File.Exists(port)) continue;
                    string name = File.ReadAllText(file).Trim();
                    var entity = new ManagementObject();
                    entity.Properties["Caption"] = name + " (" + port + ")";
                    entity.Properties["Description"] = name;
                    found.Add(entity);
                }
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IDisposable
    {
        readonly List<ManagementBaseObject> items;

        internal ManagementObjectCollection(List<ManagementBaseObject> items)
        {
            this.items = items;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(items);
        }

        public void Dispose() { }

        public sealed class ManagementObjectEnumerator : IDisposable
        {
            readonly List<ManagementBaseObject> items;
            int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> items)
            {
                this.items = items;
            }

            public bool MoveNext()
            {
                return ++index < items.Count;
            }

            public ManagementBaseObject Current => items[index];

            public void Dispose() { }
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object this[string propertyName] => Properties.TryGetValue(propertyName, out var value) ? value : null;

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }
}
