// Stand-in for Windows' WMI (System.Management) and the print spooler behind it, used off Windows.
// An object is known by its class and Name; each change is written back to the repository file.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementBaseObject
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementBaseObject(string className)
        {
            this.className = className;
        }

        public object this[string propertyName]
        {
            // An unknown property throws KeyNotFoundException from the dictionary here, where
            // System.Management throws ManagementException.
            get { return properties[propertyName]; }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(this); }
        }

        /// <summary>
        /// Any name is added here, while System.Management throws ManagementException for a
        /// property the class does not define.
        /// </summary>
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            properties[propertyName] = propertyValue;
        }
    }

    public class PropertyDataCollection
    {
        private readonly ManagementBaseObject owner;

        internal PropertyDataCollection(ManagementBaseObject owner)
        {
            this.owner = owner;
        }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(owner[propertyName]); }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string className) : base(className)
        {
        }

        public void Delete()
        {
            Change((objects, stored) => objects.Remove(stored));
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            string method = className + "." + methodName;
            if (method == "Win32_Printer.RenamePrinter")
                Change((objects, stored) => stored.SetPropertyValue("Name", args[0]));
            else if (method == "Win32_Printer.SetDefaultPrinter")
                Change((objects, stored) => objects.FindAll(o => WmiRepository.IsNamed(o, className, null))
                    .ForEach(o => o.SetPropertyValue("Default", (o == stored).ToString())));
            else if (method == "Win32_PrintJob.Pause")
                Change((objects, stored) => stored.SetPropertyValue("JobStatus", "Paused"));
            else if (method == "Win32_PrintJob.Resume")
                Change((objects, stored) => stored.SetPropertyValue("JobStatus", ""));
            else
                throw new NotSupportedException("No method " + method);
            // Always 0 here once the change is saved, where System.Management returns the invoked
            // method's own return value.
            return 0u;
        }

        // Reads the repository, applies the change to this object's stored copy, and writes it back.
        private void Change(Action<List<ManagementObject>, ManagementObject> change)
        {
            List<ManagementObject> objects = WmiRepository.Load();
            ManagementObject stored = objects.Find(o => WmiRepository.IsNamed(o, className, (string)this["Name"]));
            if (stored == null)
                throw new InvalidOperationException("Not found: " + className + " " + this["Name"]);
            change(objects, stored);
            WmiRepository.Save(objects);
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementPath path, object options) : base(path.path)
        {
        }

        /// <summary>
        /// The method name is ignored and the parameters object starts empty, unlike
        /// System.Management, which returns the method's declared input parameters.
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject("__PARAMETERS");
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            if (className + "." + methodName != "Win32_Printer.AddPrinterConnection")
                throw new NotSupportedException("No method " + className + "." + methodName);
            ManagementBaseObject outParameters = new ManagementBaseObject("__PARAMETERS");
            List<ManagementObject> objects = WmiRepository.Load();
            string name = (string)inParameters["Name"];
            if (objects.Exists(o => WmiRepository.IsNamed(o, className, name)))
            {
                outParameters.SetPropertyValue("ReturnValue", 1802u); // ERROR_PRINTER_ALREADY_EXISTS
                return outParameters;
            }
            ManagementObject printer = new ManagementObject(className);
            printer.SetPropertyValue("Name", name);
            printer.SetPropertyValue("DeviceID", name);
            printer.SetPropertyValue("PortName", name);
            printer.SetPropertyValue("DriverName", "");
            printer.SetPropertyValue("Shared", false.ToString());
            printer.SetPropertyValue("Default", false.ToString());
            objects.Add(printer);
            WmiRepository.Save(objects);
            outParameters.SetPropertyValue("ReturnValue", 0u);
            return outParameters;
        }
    }
}
