// Stand-in for WMI (System.Management), which Mono does not implement: only the members that
// the project calls. "SELECT * FROM <Class>" is answered from the text file <Class>.txt in the
// folder named by the environment variable WMI_DIR (default: the app folder). Each line is one
// object, written as Name=Value pairs separated by ';', for example
// "Name=USB Serial Port (COM3)". No file means no objects.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string className;

        public ManagementObjectSearcher(string queryString)
        {
            string[] words = queryString.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            className = words[words.Length - 1];
        }

        public ManagementObjectCollection Get()
        {
            string folder = Environment.GetEnvironmentVariable("WMI_DIR");
            if (String.IsNullOrEmpty(folder))
            {
                folder = AppDomain.CurrentDomain.BaseDirectory;
            }
            string path = Path.Combine(folder, className + ".txt");
            List<ManagementObject> objects = new List<ManagementObject>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    if (line.Trim().Length > 0)
                    {
                        objects.Add(new ManagementObject(line));
                    }
                }
            }
            return new ManagementObjectCollection(objects);
        }

        /// <summary>Nothing is held between queries.</summary>
        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The objects are plain text read in full by Get.</summary>
        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(string line)
        {
            foreach (string pair in line.Split(';'))
            {
                int equal = pair.IndexOf('=');
                if (equal > 0)
                {
                    properties[pair.Substring(0, equal).Trim()] = pair.Substring(equal + 1).Trim();
                }
            }
        }

        /// <summary>
        /// The property's value, or null when the object has no such property.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                string value;
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }
    }
}
