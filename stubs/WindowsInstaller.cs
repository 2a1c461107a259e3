// Stand-in for Microsoft.Deployment.WindowsInstaller (Windows Installer's managed custom-action API).
// NuGet's wix 3.14.1 ships that assembly, but its Session reads and writes properties through msi.dll,
// which this machine lacks. This holds only what 002's CustomActions uses; a host fills the properties.
using System;
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult { Success, NotExecuted }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute { }

    public sealed class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        // Windows Installer gives "" for a property that is not set.
        public string this[string property]
        {
            get { string value; return properties.TryGetValue(property, out value) ? value : ""; }
            set { properties[property] = value; }
        }

        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
