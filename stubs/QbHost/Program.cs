// Stand-in for the host accounting program's part of a click on a plug-in's menu item, and no
// more. Usage: QbHost.exe "<menu text>", with QB_COMPANY_FILE naming the open company. It finds
// the UI-extension subscription of that menu item in the company file, resolves its ProgID to
// the CLSID and the LocalServer32 program through the registry, creates that class from that
// program in an AppDomain whose base directory is the program's folder, as a local server runs
// it, and calls IQBEventCallback.inform with the click's event XML.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Microsoft.Win32;
using QBSDKEVENTLib;

namespace QbHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            XElement menuItem = XElement.Load(Environment.GetEnvironmentVariable("QB_COMPANY_FILE"))
                .Elements("UIExtensionSubscription").Descendants("MenuItem")
                .FirstOrDefault(item => (string)item.Element("MenuText") == args[0]);
            if (menuItem == null)
            {
                Console.Error.WriteLine("No menu item \"{0}\" is subscribed.", args[0]);
                return 1;
            }

            string progId = menuItem.Ancestors("UIExtensionSubscription").Descendants("ProgID").First().Value;
            string clsid = (string)Registry.ClassesRoot.OpenSubKey(progId + "\\CLSID").GetValue(null);
            string server = (string)Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid + "\\LocalServer32").GetValue(null);
            Type comClass = Assembly.LoadFrom(server).GetTypes().First(type => Marshal.GenerateGuidForType(type).ToString("B") == clsid);

            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetDirectoryName(server);
            setup.ConfigurationFile = server + ".config";
            AppDomain domain = AppDomain.CreateDomain(progId, null, setup);
            IQBEventCallback callback = (IQBEventCallback)domain.CreateInstanceFromAndUnwrap(server, comClass.FullName);
            callback.inform(new XElement("EventsMsgSet", new XElement("OREvent", new XElement("UIExtensionEvent", menuItem.Element("EventTag")))).ToString());
            AppDomain.Unload(domain);
            return 0;
        }
    }
}
