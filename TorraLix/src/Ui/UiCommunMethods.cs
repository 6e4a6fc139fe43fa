using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using TorraLix.ErrorLogger;

namespace TorraLix.Ui
{
    /// <summary>
    /// Provides common methods to the UI.
    /// </summary>
    public sealed class UiCommunMethods
    {
        /// <summary>
        /// This function puts the thread that created the specified window into the foreground 
        /// and activates the window. Keyboard input is directed to the window, and various 
        /// visual cues are changed for the user.
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/windowing/windows/windowreference/windowfunctions/setforegroundwindow.asp
        /// </summary>
        /// <param name="handle"></param>
        [DllImport("user32.dll", EntryPoint="SetForegroundWindow")]
        private static extern bool _SetForegroundWindow(int handle);

        public static bool SetForegroundWindow(int handle)
        {
            try
            {
                return UiCommunMethods._SetForegroundWindow(handle);
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
                return false;
            }
        }

        /// <summary>
        /// Verify the default browser.
        /// http://channel9.msdn.com/wiki/default.aspx/Channel9.Debugging_ReadMe_First
        /// </summary>
        public static string GetDefaultBrowserPath()
        {
            try
            {
                using (RegistryKey shellOpen = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command"))
                {
                    if (shellOpen != null)
                    {
                        return ((string)shellOpen.GetValue(null, null)).Split(new char[] { '"' })[1];
                    }
                    else
                    {
                        return "iexplore";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
                return "iexplore";
            }
        }

        /// <summary>
        /// Converts RGB color to hexadecimal color.
        /// </summary>
        /// <param name="color"></param>
        public static string RgbToHex(System.Drawing.Color color)
        {
            try
            {
                if (Color.Transparent == color)
                {
                    return "#534442";
                }

                return "#" + (color.ToArgb() & 0xFFFFFF).ToString("X6");
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
                return "#534442";
            }
        }
    }
}
