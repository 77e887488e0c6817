// Stand-in for Windows' WMI (System.Management) and the print spooler behind it, used off Windows.
// The machine's WMI objects live in a text file, one object a line: the class name, then Property=Value
// pairs, tab-separated. Its path is WMI_REPOSITORY, else wmi-repository.txt in the current directory.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal static class WmiRepository
    {
        private static readonly Regex Query = new Regex(
            @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+Name\s*=\s*'((?:[^'\\]|\\.)*)')?\s*$", RegexOptions.IgnoreCase);

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("WMI_REPOSITORY") ?? "wmi-repository.txt"; }
        }

        // A missing file is a machine with no printers, ports or jobs.
        internal static List<ManagementObject> Load()
        {
            List<ManagementObject> objects = new List<ManagementObject>();
            if (!File.Exists(FilePath))
                return objects;
            foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Trim() != ""))
            {
                string[] fields = line.Split('\t');
                ManagementObject item = new ManagementObject(fields[0]);
                foreach (string pair in fields.Skip(1))
                {
                    int equals = pair.IndexOf('=');
                    item.SetPropertyValue(pair.Substring(0, equals), pair.Substring(equals + 1));
                }
                objects.Add(item);
            }
            return objects;
        }

        internal static void Save(IEnumerable<ManagementObject> objects)
        {
            File.WriteAllLines(FilePath, objects.Select(o =>
                string.Join("\t", new[] { o.className }.Concat(o.properties.Select(p => p.Key + "=" + p.Value)))));
        }

        internal static bool IsNamed(ManagementObject item, string className, string name)
        {
            return string.Equals(item.className, className, StringComparison.OrdinalIgnoreCase)
                && (name == null || string.Equals(item["Name"] as string, name, StringComparison.OrdinalIgnoreCase));
        }

        // SELECT * FROM <class> [WHERE Name = '<string>'], where \\ stands for \ and \' for '.
        internal static List<ManagementObject> Select(string queryString)
        {
            Match match = Query.Match(queryString);
            // Only this query shape parses here, failing with ArgumentException; WMI takes full
            // WQL and reports bad syntax with ManagementException.
            if (!match.Success)
                throw new ArgumentException("Invalid query: " + queryString);
            string name = match.Groups[2].Success ? Regex.Replace(match.Groups[2].Value, @"\\(.)", "$1") : null;
            return Load().Where(o => IsNamed(o, match.Groups[1].Value, name)).ToList();
        }
    }
}
