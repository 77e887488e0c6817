// Stand-in for Windows' WMI (System.Management) and the print spooler behind it, used off Windows.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementPath
    {
        internal readonly string path;

        public ManagementPath(string path)
        {
            this.path = path;
        }

        public static ManagementPath DefaultPath
        {
            get { return new ManagementPath(@"\\.\root\cimv2"); }
        }
    }

    public class ManagementScope
    {
        public ManagementScope(ManagementPath path)
        {
        }

        // The local repository file needs no connection.
        public void Connect()
        {
        }
    }

    public class SelectQuery
    {
        public string QueryString { get; set; }
    }

    public class ManagementObjectSearcher
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// The scope is ignored here, while System.Management queries the namespace and machine it
        /// names.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, SelectQuery query) : this(query.QueryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(WmiRepository.Select(queryString));
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }
}
