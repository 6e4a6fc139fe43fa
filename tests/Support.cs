using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Windows.Forms;
using PluginLibrary.Ui;
using PluginWrapper.Logic;
using TorraLix.Qb;
using Xunit;

// The host's session, the registry and the open windows are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh copy of tests/company.xml, opened in the stand-in host through QB_COMPANY_FILE.
    /// </summary>
    internal static class Company
    {
        public static string Open()
        {
            string path = Path.Combine(Path.GetTempPath(), string.Format("company-{0}.xml", Guid.NewGuid()));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "company.xml"), path);
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", path);
            return path;
        }

        public static void Close()
        {
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", null);
        }

        /// <summary>
        /// Runs action inside a session on a fresh company file.
        /// </summary>
        public static string InSession(Action action)
        {
            string path = Company.Open();
            Assert.True(QbCommunication.InitializeQbSessionManager("Tests", ""));
            try
            {
                action();
            }
            finally
            {
                QbCommunication.ReleaseQbSessionManager();
            }
            return path;
        }
    }

    /// <summary>
    /// Answers the message boxes and About boxes that open while it lives, in order, and keeps
    /// their texts. A box with no answer left gets Cancel.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        private readonly Timer timer = new Timer();
        private readonly Queue<DialogResult> answers;
        private readonly HashSet<Form> answered = new HashSet<Form>();

        public Dialogs(params DialogResult[] answers)
        {
            this.answers = new Queue<DialogResult>(answers);
            this.Texts = new List<string>();
            this.timer.Interval = 50;
            this.timer.Tick += this.Answer;
            this.timer.Start();
        }

        public List<string> Texts { get; private set; }

        public static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.Visible && (IsMessageBox(form) || form is DlgAbout) && this.answered.Add(form))
                {
                    this.Texts.Add(IsMessageBox(form)
                        ? (string)Private.Field(form, "msgbox_text")
                        : string.Join(" ", form.Controls.OfType<Label>().Select(label => label.Text)));
                    form.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.Cancel;
                }
            }
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }

    /// <summary>
    /// Opens the main window as the user does, by the host's click on the plug-in's menu item,
    /// runs script on it once it is shown, and closes it.
    /// </summary>
    internal static class Window
    {
        public const string MenuClick = "<EventsMsgSet><OREvent><UIExtensionEvent><EventTag>MapAndCallIntegration</EventTag></UIExtensionEvent></OREvent></EventsMsgSet>";

        public static void Open(Action<FrmMain> script)
        {
            Exception failure = null;
            bool opened = false;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                FrmMain form = Application.OpenForms.OfType<FrmMain>().FirstOrDefault(frm => frm.Visible);
                if (form == null || Application.OpenForms.Cast<Form>().Any(Dialogs.IsMessageBox))
                {
                    return;
                }
                timer.Stop();
                opened = true;
                try
                {
                    script(form);
                }
                catch (Exception error)
                {
                    failure = error;
                }
                form.Close();
            };
            timer.Start();
            new QbComServer().inform(MenuClick);
            timer.Dispose();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
            Assert.True(opened, "The main window did not open.");
        }
    }

    /// <summary>
    /// Runs action under the Turkish culture, where "i" upper-cases to a dotted capital I.
    /// </summary>
    internal static class Turkish
    {
        public static void Run(Action action)
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                action();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    /// <summary>
    /// Reaches the window's own controls and handlers.
    /// </summary>
    internal static class Private
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        public static object Field(object target, string name)
        {
            Type type = target.GetType();
            while (type.GetField(name, Flags) == null)
            {
                type = type.BaseType;
            }
            return type.GetField(name, Flags).GetValue(target);
        }

        public static T Get<T>(object target, string name)
        {
            return (T)Field(target, name);
        }

        public static void Click(object target, string handler, object sender = null)
        {
            target.GetType().GetMethod(handler, Flags).Invoke(target, new object[] { sender, EventArgs.Empty });
        }
    }

    /// <summary>
    /// Keeps what the error log writes (it also writes to Trace) while it lives.
    /// </summary>
    internal sealed class Logged : TraceListener
    {
        private readonly StringBuilder text = new StringBuilder();

        public Logged()
        {
            Trace.Listeners.Add(this);
        }

        public string Text
        {
            get { return this.text.ToString(); }
        }

        public override void Write(string message)
        {
            this.text.Append(message);
        }

        public override void WriteLine(string message)
        {
            this.text.AppendLine(message);
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
