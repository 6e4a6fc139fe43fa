/*
 * Entry point of a program that either maintains its own COM registration or runs as the COM
 * server. With one argument, /R writes the ProgId and CLSID keys and registers with
 * QbEventHandler, and /U removes both and unregisters. /H and /A show help and about, and
 * -EMBEDDING registers the class factory and pumps messages until a quit message arrives. With two
 * arguments, /C or /E receives the second argument with a fixed prefix removed. A named mutex
 * tells whether another instance is running, which blocks /R and /U. Any exception that escapes is
 * logged and turns into exit code 1.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using PluginWrapper.Logic;
using ErrorLogger = TorraLix.ErrorLogger;
using PluginLibrary;

namespace PluginWrapper
{
    [ComVisible(false)]
    public static class Program
    {
        /// <summary>
        /// Kept in a static field so the named mutex lives for the whole process; it is never
        /// waited on, only created to learn whether it already existed.
        /// </summary>
        private static Mutex mutex;

        /// <summary>
        /// GetMessage returns false once it retrieves the quit message, which ends the loop in the
        /// -EMBEDDING branch.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("user32.dll")]
        internal static extern bool TranslateMessage([In] ref MSG lpMsg);

        [DllImport("user32.dll")]
        internal static extern IntPtr DispatchMessage([In] ref MSG lpmsg);

        /// <summary>
        /// Field order and types follow the Win32 MSG structure so GetMessage can fill it through
        /// the out parameter; reordering fields would garble the marshaled data.
        /// </summary>
        [ComVisible(false)]
        internal struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public POINT pt;
        }

        [ComVisible(false)]
        internal struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// STAThread makes Main's thread a single-threaded apartment, so COM calls into objects
        /// living on it are delivered through the message loop run below.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                ErrorLogger.Log.AppName = "Map and Call Integration";

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                bool isCreatedNew = false;
                // isCreatedNew is false when another process already created this named mutex,
                // which /R and /U treat as another instance running.
                mutex = new Mutex(false, "{E0946A61-E355-4e26-AFB6-C77657712087}", out isCreatedNew);
                GC.KeepAlive(mutex);

                // Argument counts other than one or two, and any command not matched by a switch,
                // fall through and return 0.
                if (args != null && args.Length == 1)
                {
                    // Matching is case-insensitive in any culture and ignores surrounding spaces,
                    // so "/r" and " /R " both register.
                    switch (args[0].Trim().ToUpperInvariant())
                    {
                        case "/R":
                            {
                                // While another instance holds the mutex, the registry is left
                                // untouched, a message is shown and 1 is returned.
                                if (!isCreatedNew)
                                {
                                    MessageBox.Show(string.Format("{0} is running.\n\nClose the application and try again.", "Map and Call Integration"), "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    return 1;
                                }

                                // Declared outside the try so the finally block can close
                                // whichever keys were opened.
                                RegistryKey classesRoot = null;
                                RegistryKey classesRootClsId = null;

                                try
                                {
                                    // GenerateProgIdForType returns the ProgId attribute value of
                                    // QbComServer. The default value of its CLSID subkey is the
                                    // GUID in braces form, {5c0b3bcf-3022-453d-93f4-6e1c2e8f6809}.
                                    classesRoot = Registry.ClassesRoot.CreateSubKey(Marshal.GenerateProgIdForType(typeof(QbComServer)));
                                    using (RegistryKey classesRootProgIdClsId = classesRoot.CreateSubKey("CLSID"))
                                    {
                                        classesRootProgIdClsId.SetValue(null, Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B"));
                                    }

                                    // LocalServer32 points COM at this executable, which COM then
                                    // starts with -Embedding when a client asks for the class.
                                    classesRootClsId = Registry.ClassesRoot.CreateSubKey(string.Format("CLSID\\{0}", Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B")));
                                    using (RegistryKey localServer32 = classesRootClsId.CreateSubKey("LocalServer32"))
                                    {
                                        localServer32.SetValue(null, Application.ExecutablePath);
                                    }
                                }
                                catch (Exception exception)
                                {
                                    // Rolls back both key trees, each in its own try so a missing
                                    // first tree does not skip the second, then exits with 1.
                                    ErrorLogger.Log.Add("#", exception);

                                    try
                                    {
                                        Registry.ClassesRoot.DeleteSubKeyTree(Marshal.GenerateProgIdForType(typeof(QbComServer)));
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorLogger.Log.Add("#", ex);
                                    }

                                    try
                                    {
                                        Registry.ClassesRoot.DeleteSubKeyTree(string.Format("CLSID\\{0}", Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B")));
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorLogger.Log.Add("#", ex);
                                    }

                                    return 1;
                                }
                                finally
                                {
                                    // The CLSID subkeys are disposed by their using blocks; only
                                    // the two parent keys need closing here.
                                    if (classesRoot != null)
                                    {
                                        classesRoot.Close();
                                    }

                                    if (classesRootClsId != null)
                                    {
                                        classesRootClsId.Close();
                                    }
                                }

                                // Runs only after the COM keys were written; its outcome comes
                                // back through the ref flag rather than an exception.
                                bool registrationFailed = false;
                                new QbEventHandler().Register(ref registrationFailed);
                                // The COM keys are removed and 1 returned when the registration
                                // failed; 0 is returned only when it succeeded.
                                if (registrationFailed)
                                {
                                    try
                                    {
                                        Registry.ClassesRoot.DeleteSubKeyTree(Marshal.GenerateProgIdForType(typeof(QbComServer)));
                                    }
                                    catch (Exception exception)
                                    {
                                        ErrorLogger.Log.Add("#", exception);
                                    }

                                    try
                                    {
                                        Registry.ClassesRoot.DeleteSubKeyTree(string.Format("CLSID\\{0}", Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B")));
                                    }
                                    catch (Exception exception)
                                    {
                                        ErrorLogger.Log.Add("#", exception);
                                    }
                                    return 1;
                                }

                                break;
                            }

                        case "/U":
                            {
                                if (!isCreatedNew)
                                {
                                    MessageBox.Show(string.Format("{0} is running.\n\nClose the application and try again.", "Map and Call Integration"), "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    return 1;
                                }

                                // The COM keys are deleted before unregistering. Each deletion is
                                // tried separately, so a failure on one tree is logged and the
                                // other tree is still removed.
                                try
                                {
                                    Registry.ClassesRoot.DeleteSubKeyTree(Marshal.GenerateProgIdForType(typeof(QbComServer)));
                                }
                                catch (Exception exception)
                                {
                                    ErrorLogger.Log.Add("#", exception);
                                }

                                try
                                {
                                    Registry.ClassesRoot.DeleteSubKeyTree(string.Format("CLSID\\{0}", Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B")));
                                }
                                catch (Exception exception)
                                {
                                    ErrorLogger.Log.Add("#", exception);
                                }

                                bool unregistrationFailed = false;
                                new QbEventHandler().Unregister(ref unregistrationFailed);
                                // When the unregistration failed, the COM keys are written back
                                // and 1 is returned; a write failure here is only logged.
                                if (unregistrationFailed)
                                {
                                    // Same key layout as in /R, so a failed unregistration leaves
                                    // the COM registration as it was.
                                    RegistryKey classesRoot = null;
                                    RegistryKey classesRootClsId = null;

                                    try
                                    {
                                        classesRoot = Registry.ClassesRoot.CreateSubKey(Marshal.GenerateProgIdForType(typeof(QbComServer)));
                                        using (RegistryKey classesRootProgIdClsId = classesRoot.CreateSubKey("CLSID"))
                                        {
                                            classesRootProgIdClsId.SetValue(null, Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B"));
                                        }

                                        classesRootClsId = Registry.ClassesRoot.CreateSubKey(string.Format("CLSID\\{0}", Marshal.GenerateGuidForType(typeof(QbComServer)).ToString("B")));
                                        using (RegistryKey localServer32 = classesRootClsId.CreateSubKey("LocalServer32"))
                                        {
                                            localServer32.SetValue(null, Application.ExecutablePath);
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        ErrorLogger.Log.Add("#", exception);
                                    }
                                    finally
                                    {
                                        if (classesRoot != null)
                                        {
                                            classesRoot.Close();
                                        }

                                        if (classesRootClsId != null)
                                        {
                                            classesRootClsId.Close();
                                        }
                                    }
                                    return 1;
                                }

                                break;
                            }

                        case "/H":
                            {
                                // /H and /A hand off to QbEventHandler and then exit with 0.
                                new QbEventHandler().Help();
                                break;
                            }

                        case "/A":
                            {
                                new QbEventHandler().About();
                                break;
                            }

                        case "-EMBEDDING":
                            {
                                // The factory must be registered before ResumeClassObjects; if
                                // either step fails, Main exits with 1 before the loop starts.
                                ClassFactory factory = new ClassFactory(typeof(QbComServer));
                                if (!factory.RegisterClassObject())
                                {
                                    return 1;
                                }

                                if (!ClassFactory.ResumeClassObjects())
                                {
                                    return 1;
                                }

                                MSG lpmsg;
                                // Pumps messages on this STA thread until ClassFactory posts the
                                // quit message after the last object and lock are gone; Main then
                                // returns 0.
                                while (GetMessage(out lpmsg, IntPtr.Zero, 0, 0))
                                {
                                    TranslateMessage(ref lpmsg);
                                    DispatchMessage(ref lpmsg);
                                }

                                break;
                            }
                    }
                }
                else if (args != null && args.Length == 2)
                {
                    // The first argument is trimmed and upper-cased, so "/c" matches; the second
                    // argument is used without trimming.
                    switch (args[0].Trim().ToUpper())
                    {
                        case "/C":
                            {
                                // Replace removes every occurrence of the case-sensitive prefix,
                                // so "mapandcall:abc" becomes "abc", while "MapAndCall:abc" is
                                // passed unchanged.
                                new QbEventHandler().Call(args[1].Replace("mapandcall:", ""));
                                break;
                            }

                        case "/E":
                            {
                                // Same rule with "mapandemail:": "mapandemail:abc" becomes "abc".
                                new QbEventHandler().Email(args[1].Replace("mapandemail:", ""));
                                break;
                            }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception that escapes a command, including one raised during the message
                // loop, is logged and yields exit code 1; the early returns inside the try keep
                // their own codes.
                ErrorLogger.Log.Add("#", exception);
                return 1;
            }
            return 0;
        }
    }
}
