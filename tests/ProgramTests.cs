/*
 * Drives the program's command-line switches through Program.Main and checks what each leaves
 * behind: the COM class keys in the registry, the menu subscriptions in a temporary company file,
 * the boxes shown and the trace log. Run resets the static mutex before every call so Main can run
 * many times in one process. Dispose clears the company file variable so the next test starts with
 * no company open. Every test that registers also unregisters before it ends, so later tests find
 * no keys.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using PluginWrapper;
using PluginWrapper.Logic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's command line, through Program.Main, and the host's menu click, through
    /// QbComServer.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        private static readonly string ProgId = Marshal.GenerateProgIdForType(typeof(QbComServer));
        /// <summary>
        /// The "B" format puts the GUID in braces, so this is the registry path "CLSID\{...}" under
        /// ClassesRoot.
        /// </summary>
        private static readonly string ClsId = string.Format("CLSID\\{0}", Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B"));

        public void Dispose()
        {
            Company.Close();
        }

        /// <summary>
        /// Runs the program as a new process would: the mutex of an earlier run is released.
        /// </summary>
        private static int Run(params string[] args)
        {
            // Main keeps its mutex in a private static field. Disposing it lets the next call take
            // a new one instead of acting as a second running instance.
            Mutex mutex = (Mutex)typeof(Program).GetField("mutex", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (mutex != null)
            {
                mutex.Dispose();
            }
            return Program.Main(args);
        }

        private static bool Registered()
        {
            // Registration counts only when both the ProgID key and the CLSID key exist, so a
            // half-written registration reads as not registered.
            return Registry.ClassesRoot.OpenSubKey(ProgId) != null && Registry.ClassesRoot.OpenSubKey(ClsId) != null;
        }

        private static int MenuSubscriptions(string companyFile)
        {
            // Counts only top-level UIExtensionSubscription elements, which is where /R adds the
            // host's menu item.
            return XElement.Load(companyFile).Elements("UIExtensionSubscription").Count();
        }

        [Fact]
        public void RegisterWritesTheComKeysAndTheMenuItemThenUnregisterRemovesBoth()
        {
            string companyFile = Company.Open();

            Assert.Equal(0, Run("/R"));
            Assert.True(Registered());
            Assert.Equal(Application.ExecutablePath, Registry.ClassesRoot.OpenSubKey(ClsId + "\\LocalServer32").GetValue(null));
            // Substring(6) removes the six characters of "CLSID\", leaving the braced GUID that
            // the ProgID's CLSID value must hold.
            Assert.Equal(ClsId.Substring(6), Registry.ClassesRoot.OpenSubKey(ProgId + "\\CLSID").GetValue(null));
            Assert.Equal(1, MenuSubscriptions(companyFile));

            // The padded, lower-case switch shows that Main trims the argument and ignores its
            // case.
            Assert.Equal(0, Run(" /u "));
            Assert.False(Registered());
            Assert.Equal(0, MenuSubscriptions(companyFile));
        }

        [Fact]
        public void RegisterWithoutTheHostRollsTheKeysBackAndExitsOne()
        {
            // With no company open, the session cannot start. Cancel answers the retry box, so /R
            // gives up, returns 1 and removes the keys it wrote.
            Company.Close();
            using (Dialogs dialogs = new Dialogs(DialogResult.Cancel))
            {
                Assert.Equal(1, Run("/R"));
                Assert.Contains("Unable to initialize the QuickBooks session manager.\n\nTry again?", dialogs.Texts);
            }
            Assert.False(Registered());
        }

        [Fact]
        public void UnregisterWithoutTheHostWritesTheKeysBackAndExitsOne()
        {
            Company.Open();
            Assert.Equal(0, Run("/R"));
            // The keys were written while a company was open, so here /U fails on the session,
            // puts the keys back and returns 1.
            Company.Close();
            using (new Dialogs(DialogResult.Cancel))
            {
                Assert.Equal(1, Run("/U"));
            }
            Assert.True(Registered());

            // A company is reopened so /U can finish, leaving nothing registered for later tests.
            Company.Open();
            Assert.Equal(0, Run("/U"));
        }

        [Fact]
        public void AboutShowsTheNameAndVersion()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                Assert.Equal(0, Run("/a"));
                Assert.Equal("Map and Call Integration Version 1.0.0.0", dialogs.Texts.Single());
            }
        }

        [Fact]
        public void HelpCallAndEmailReachTheirHandOff()
        {
            using (Logged logged = new Logged())
            {
                Assert.Equal(0, Run("/H"));
                Assert.Contains("QbEventHandler.Help", logged.Text);
            }
            using (Dialogs dialogs = new Dialogs())
            {
                // Each switch takes its target as a second argument. With no client installed,
                // each shows one box and still returns 0.
                Assert.Equal(0, Run("/C", "mapandcall:555-0101"));
                Assert.Equal(0, Run("/E", "mapandemail:anna@abbott.example"));
                Assert.Equal(new[]
                {
                    "In order to execute calls, you need to install Skype 4.1 or higher.",
                    "In order to send emails, you need to install Outlook Express or Microsoft Office Outlook."
                }, dialogs.Texts);
            }
        }

        [Fact]
        public void TheEmbeddingSwitchStartsTheComServerInAnyCulture()
        {
            // Upper-casing "-embedding" under this culture gives a dotted capital I, so the switch
            // is matched independently of the culture.
            Turkish.Run(() =>
            {
                using (Logged logged = new Logged())
                {
                    // Registering the class object needs Windows COM, so here the attempt is logged.
                    Assert.Equal(1, Run("-embedding"));
                    Assert.Contains("ClassFactory.RegisterClassObject", logged.Text);
                }
            });
        }

        [Fact]
        public void OtherArgumentsDoNothing()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                Assert.Equal(0, Run());
                Assert.Equal(0, Run("/X"));
                // Extra arguments after a switch make Main act on none of them, so neither keys
                // nor boxes appear.
                Assert.Equal(0, Run("/R", "/U", "/A"));
                Assert.Empty(dialogs.Texts);
            }
            Assert.False(Registered());
        }

        [Fact]
        public void TheHostsMenuClickOpensTheMainWindowOnTheCompany()
        {
            Company.Open();
            // Registering writes the menu subscription that the host's click needs in order to
            // reach the plug-in.
            Assert.Equal(0, Run("/R"));
            try
            {
                string[] names = null;
                Window.Open(frmMain =>
                {
                    Private.Get<ComboBox>(frmMain, "cboCustomersView").SelectedIndex = 0;
                    // Trim removes the indent that sub-level rows carry in the name column.
                    names = Private.Get<ListView>(frmMain, "lvwCustomers").Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text.Trim()).ToArray();
                });
                // Eleven names are listed, the same count as the eleven rows of view 0 in
                // WindowTests.
                Assert.Equal(11, names.Length);
                Assert.Equal("Abbott, Anna", names[0]);
                Assert.Equal("Zimmer, Zoe", names[10]);
            }
            finally
            {
                // Runs in finally so that a failed assertion still leaves the registry clean.
                Run("/U");
            }
        }
    }
}
