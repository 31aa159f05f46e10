using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace MapPoiExport.Tests
{
    /// <summary>
    /// Runs WinForms code on one UI thread, with the stand-in server and browser in place, and
    /// answers the modal boxes a job opens, recording what they said.
    /// </summary>
    public static class Ui
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "mpe-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string BrowserLog = Path.Combine(Home, "browser.log");
        public static readonly List<string> Said = new List<string>();
        public static DialogResult Reply = DialogResult.OK;
        public static string SavePath;
        private static readonly Form pump = Start();

        /// <summary>
        /// The UI thread touches none of this class's fields before Start returns: the type is
        /// still being initialised until then.
        /// </summary>
        private static Form Start()
        {
            var stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            Environment.SetEnvironmentVariable("BROWSER_LOG", BrowserLog);
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("MAP_API_ROOT", "http://127.0.0.1:8907");
            MapApiStub.Stub.Start(8907);
            // A control touched off the thread that made it then fails the test.
            Control.CheckForIllegalCrossThreadCalls = true;
            Form form = null;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                form = new Form { ShowInTaskbar = false };
                var handle = form.Handle;
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => Answer();
                timer.Start();
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return form;
        }

        public static T Do<T>(Func<T> f) => (T)pump.Invoke(f);

        public static void Do(Action a) => pump.Invoke(a);

        /// <summary>
        /// Waits until a box said something that contains text and no box is open any more, and
        /// returns what it said. A click made while a box is still closing would run inside it.
        /// </summary>
        public static string WaitFor(string text, int seconds = 90)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
            {
                string hit;
                lock (Said) hit = Said.FirstOrDefault(s => s.Contains(text));
                if (hit != null && !Do(() => Application.OpenForms.Cast<Form>().Any(f => f.Modal))) return hit;
            }
            throw new TimeoutException("no box said " + text + "; said: " + string.Join(" | ", Said));
        }

        /// <summary>
        /// Waits until the stand-in browser was handed url.
        /// </summary>
        public static void WaitBrowsed(string url)
        {
            for (var end = DateTime.Now.AddSeconds(10); !(File.Exists(BrowserLog) && File.ReadAllLines(BrowserLog).Contains(url)); Thread.Sleep(100))
            {
                if (DateTime.Now > end) throw new TimeoutException("the browser was not handed " + url);
            }
        }

        private static void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!form.Modal || form.Tag as string == "answered") continue;
                form.Tag = "answered";
                var text = Field<string>(form, "msgbox_text")
                    ?? string.Join(" ", All(form).Where(c => c is Label || c is Button || c is TextBox).Select(c => c.Text));
                lock (Said) Said.Add(form.Text + ": " + text);
                var dialog = Field<object>(form, "owner");
                form.BeginInvoke((Action)(() =>
                {
                    if (dialog == null)
                    {
                        form.DialogResult = Reply;
                        return;
                    }
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = SavePath;
                    Field<Button>(dialog, "openSaveButton").PerformClick();
                }));
            }
        }

        public static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        public static T Field<T>(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(o);
            }
            return default(T);
        }
    }
}
