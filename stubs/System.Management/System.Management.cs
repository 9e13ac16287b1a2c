// Stand-in for System.Management (WMI), which Mono doesn't implement: it answers the serial port
// emulator's query for Plug and Play devices with this machine's virtual serial ports, every entry
// in the working folder named COM<n> that links to a pseudo-terminal still present (as socat makes
// them), with a caption "Virtual serial port (COM<n>->target)".
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(string scope, string queryString)
        {
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        public ManagementObjectCollection Get()
        {
            var ports = new ManagementObjectCollection();
            foreach (var path in Directory.GetFiles(Directory.GetCurrentDirectory(), "COM*"))
            {
                var name = Path.GetFileName(path);
                var target = new byte[1024];
                var length = readlink(path, target, target.Length);
                if (!Regex.IsMatch(name, @"^COM\d+$") || length <= 0)
                    continue;
                var link = Encoding.UTF8.GetString(target, 0, length);
                if (link.StartsWith("/dev/pts/") && File.Exists(link))
                    ports.Add(new ManagementObject("Virtual serial port (" + name + "->" + link + ")"));
            }
            return ports;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        private readonly string _caption;

        public ManagementObject(string caption)
        {
            _caption = caption;
        }

        public object this[string propertyName]
        {
            get { return propertyName == "Caption" ? _caption : null; }
        }
    }

    public class ManagementException : Exception
    {
    }
}
