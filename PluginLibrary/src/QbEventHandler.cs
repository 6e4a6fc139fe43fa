using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using QBFC8Lib;
using TorraLix.ErrorLogger;
using TorraLix.Qb;
using TorraLix.Ui;
using PluginLibrary.Ui;

namespace PluginLibrary
{
    /// <summary>
    /// What the program's command line and the host's callback ask of the plug-in.
    /// </summary>
    public sealed class QbEventHandler
    {
        private const string AppName = "Map and Call Integration";

        private const string SubscriberId = "{3F6E2C1A-7B94-4D0E-A5C8-91D2B47E6F03}";

        private const string OwnerId = "{8A1D5E72-C3B6-4F29-9E04-6B7C2D18A5F4}";

        // The ProgId attribute of PluginWrapper.Logic.QbComServer, the class the host calls back.
        private const string ComCallbackProgId = "PluginWrapper.Logic.MapAndCallIntegration";

        private const string MenuEventTag = "MapAndCallIntegration";

        private static QbCompanySettings companySettings;

        /// <summary>
        /// Gets the private fields of the plug-in's owner ID in the company that the host opened
        /// the main window on.
        /// </summary>
        public static QbCompanySettings CompanySettings
        {
            get
            {
                return QbEventHandler.companySettings;
            }
        }

        /// <summary>
        /// Adds the plug-in's menu item to the host. failed comes back true when that failed.
        /// </summary>
        public void Register(ref bool failed)
        {
            QbMenuItemsCollection menuItemsCollection = new QbMenuItemsCollection();
            menuItemsCollection.AddToMenu = ENAddToMenu.atmCompany;
            menuItemsCollection.MenuItems.Add(new QbMenuItem(AppName, MenuEventTag));
            failed = !new QbSubscribtion(AppName, SubscriberId, ComCallbackProgId).RegisterMenuExtensions(menuItemsCollection);
        }

        /// <summary>
        /// Removes the plug-in's menu item from the host. failed comes back true when that failed.
        /// </summary>
        public void Unregister(ref bool failed)
        {
            failed = !new QbSubscribtion(AppName, SubscriberId, ComCallbackProgId).UnregisterMenuExtensions();
        }

        /// <summary>
        /// Opens the user guide.
        /// </summary>
        public void Help()
        {
            try
            {
                // Chooses online or local help. A failed, timed-out (5 s) or throwing ping falls
                // back to the help file next to the program.
                bool connect = false;
                Ping helpPing = new Ping();
                PingReply helpPingReply = null;

                try
                {
                    helpPingReply = helpPing.Send("www.plugin-vendor.example", 5000);
                }
                catch { }

                if (helpPingReply != null && helpPingReply.Status == IPStatus.Success)
                {
                    connect = true;
                }

                string helpPath = "";
                if (connect)
                {
                    helpPath = "http://www.plugin-vendor.example/Help/MapAndCallIntegration/Default.aspx";
                }
                else
                {
                    helpPath = string.Format("file:///{0}Help\\Default.htm", AppDomain.CurrentDomain.BaseDirectory);
                    helpPath = helpPath.Replace(" ", "%20");
                }
                try
                {
                    // If starting the default browser fails, Internet Explorer is tried with the
                    // same path. If that fails too, it is only logged.
                    System.Diagnostics.Process.Start(UiCommunMethods.GetDefaultBrowserPath(), helpPath);
                }
                catch (Exception error)
                {
                    Log.Add("#", error);
                    try
                    {
                        System.Diagnostics.Process.Start("iexplore", helpPath);
                    }
                    catch (Exception iexploreError)
                    {
                        Log.Add("#", iexploreError);
                    }
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        public void About()
        {
            try
            {
                new DlgAbout().ShowDialog();
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        public void Call(string number)
        {
            QbEventHandler.HandOn(string.Format("skype:{0}", number), "In order to execute calls, you need to install Skype 4.1 or higher.");
        }

        public void Email(string address)
        {
            QbEventHandler.HandOn(string.Format("mailto:{0}", address), "In order to send emails, you need to install Outlook Express or Microsoft Office Outlook.");
        }

        /// <summary>
        /// Hands the URI on to the program registered for it, and shows notice when none starts.
        /// </summary>
        private static void HandOn(string uri, string notice)
        {
            try
            {
                Process.Start(uri);
            }
            catch (Exception error)
            {
                Log.Add("#", error);
                MessageBox.Show(notice, AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// The host's callback. A click on the plug-in's menu item opens the main window on the
        /// company open in the host; the session stays open until the window closes.
        /// </summary>
        public void Inform(string eventXml)
        {
            if (!QbCommunication.InitializeQbSessionManager(AppName, ""))
            {
                return;
            }

            try
            {
                ENOREvent eventType;
                object eventDetails;
                QbCommunication.ParseEventXml(eventXml, out eventType, out eventDetails);
                IUIExtensionEvent uiExtensionEvent = eventDetails as IUIExtensionEvent;
                if (eventType == ENOREvent.oreUIExtensionEvent && uiExtensionEvent.EventTag.GetValue() == MenuEventTag)
                {
                    QbEventHandler.companySettings = new QbCompanySettings(OwnerId);
                    using (FrmMain frmMain = new FrmMain())
                    {
                        frmMain.ShowDialog();
                    }
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
            finally
            {
                QbCommunication.ReleaseQbSessionManager();
            }
        }
    }
}
