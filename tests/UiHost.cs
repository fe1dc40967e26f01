/*
 * Hosts a fresh main window for each test on one shared UI thread and lets tests act on it the way
 * a user would. Every access to the form goes through Invoke or BeginInvoke onto that thread, and
 * private fields, properties and handlers are reached by name through reflection. A background
 * timer answers message boxes every 100 ms and records their texts, so a test can wait for a
 * message instead of blocking on a modal box. Dispose takes the window and its links down in order
 * and clears the shared view model's handlers before the next test builds its window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WX_CT200_Console;

namespace Tests
{
    /// <summary>
    /// Runs the console's main window on its own UI thread with a message loop, as the program
    /// does, and answers its message boxes (recording their texts).
    /// </summary>
    internal sealed class UiHost : IDisposable
    {
        public NewMainView Form;
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        private readonly System.Threading.Timer _watcher;

        /// <summary>
        /// One UI thread with one message loop for every window of the test run (Mono's X11
        /// driver is not safe with several).
        /// </summary>
        private static Form _anchor;

        private static void StartUiThread()
        {
            // Runs once per process; every later host reuses the thread started here.
            if (_anchor != null) return;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                _anchor = new Form();
                // Reading Handle creates the window handle on this thread, so Invoke on _anchor
                // from other threads has a target before ready is set.
                IntPtr handle = _anchor.Handle;
                ready.Set();
                // A message loop with no main form keeps running; the background flag lets the
                // test run exit without closing it.
                Application.Run();
            });
            // Windows Forms needs an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
        }

        public UiHost(int mode, int uiMode, string cuScenario = "cu_default.txt", string hidScenario = "hid_default.txt")
        {
            // The scenario paths are set before the window is created, so anything the window
            // starts afterwards sees this test's files.
            Environment.SetEnvironmentVariable("USBCDC_SCENARIO", LinkTests.Scenario(cuScenario));
            Environment.SetEnvironmentVariable("USBHID_SCENARIO", LinkTests.Scenario(hidScenario));
            StartUiThread();
            var ready = new ManualResetEventSlim();
            // The window is created on the anchor's thread so it shares the one message loop;
            // Shown fires after the first display.
            _anchor.Invoke(new Action(() =>
            {
                Form = new NewMainView(mode, uiMode);
                Form.Shown += (s, e) => ready.Set();
                Form.Show();
            }));
            // Thirty seconds without Shown fails the test instead of hanging it.
            if (!ready.Wait(30000)) throw new TimeoutException("window did not open");
            // Boxes are answered only from here on, because the callback uses Form.
            _watcher = new System.Threading.Timer(_ => AnswerMessageBoxes(), null, 100, 100);
        }

        private void AnswerMessageBoxes()
        {
            try
            {
                // The timer fires on a pool thread, so the scan is posted to the UI thread where
                // the forms live, without waiting.
                Form.BeginInvoke(new Action(() =>
                {
                    // A copy of the list is walked because setting DialogResult closes a box and
                    // changes OpenForms.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A box that was already answered keeps its result until it closes, so it
                        // is skipped rather than recorded again on the next tick.
                        if (f.GetType().Name != "MessageBoxForm" || f.DialogResult != DialogResult.None) continue;
                        lock (Messages) Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        var buttons = (MessageBoxButtons)f.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        // Yes/No boxes get Answer, and every other kind gets OK.
                        f.DialogResult = buttons == MessageBoxButtons.YesNo ? Answer : DialogResult.OK;
                    }
                }));
            }
            catch (Exception) { }
        }

        /// <summary>Opens the window, picks the unit kind and connects, as a user does.</summary>
        public static UiHost Connect(int mode, int uiMode, string device, string cuScenario, string hidScenario)
        {
            var ui = new UiHost(mode, uiMode, cuScenario, hidScenario);
            ui.SelectDevice(device);
            ui.Click("buttonConnect");
            Xunit.Assert.True(ui.WaitText("labelConnectState", WX_CT200_Console.Properties.Resources.WordID_Connected));
            return ui;
        }

        /// <summary>
        /// Invoke blocks until f has run on the UI thread, and an exception thrown there comes back
        /// to the test.
        /// </summary>
        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Ui(Action a) { Form.Invoke(a); }

        public object Get(string name)
        {
            return Ui(() => Member(Form, name));
        }

        public static object Member(object o, string name)
        {
            Type t = o.GetType();
            const BindingFlags all = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            FieldInfo fi = t.GetField(name, all);
            // Fields are tried first, then properties; a name that is neither makes GetProperty
            // return null, and the call throws.
            return fi != null ? fi.GetValue(o) : t.GetProperty(name, all).GetValue(o);
        }

        public T Control<T>(string name) { return (T)Get(name); }

        public string Text(string control) { return Ui(() => ((Control)Member(Form, control)).Text); }

        /// <summary>Calls a private method of the window on its UI thread.</summary>
        public object Call(string method, params object[] args)
        {
            // Runs synchronously, so a method that opens a modal window holds the caller until it
            // closes; Post covers that case.
            return Ui(() => Form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args));
        }

        /// <summary>Starts a private method on the UI thread without waiting (for modal work).</summary>
        public void Post(string method, params object[] args)
        {
            Form.BeginInvoke(new Action(() => Form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args)));
        }

        /// <summary>
        /// Handlers get a null sender and empty args and are found by the name button + "_Click".
        /// </summary>
        public void Click(string button) { Call(button + "_Click", null, EventArgs.Empty); }

        public static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            // Polls every 50 ms until the deadline. The final check after the loop counts a
            // condition that became true during the last sleep.
            DateTime limit = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < limit)
            {
                if (condition()) return true;
                Thread.Sleep(50);
            }
            return condition();
        }

        public bool WaitText(string control, string text, int ms = 10000)
        {
            return WaitFor(() => Text(control) == text, ms);
        }

        public bool WaitMessage(string text, int ms = 10000)
        {
            // Messages is locked because the watcher adds to it on the UI thread.
            return WaitFor(() => { lock (Messages) return Messages.Contains(text); }, ms);
        }

        public void SelectDevice(string item)
        {
            // Setting SelectedItem raises the combo's change events, just as a user's choice
            // would.
            Ui(() => { var c = (ComboBox)Member(Form, "comboBoxConnectDeviceKind"); c.SelectedItem = item; });
        }

        public void SelectTab(string tab)
        {
            Ui(() => { var tc = (TabControl)Member(Form, "tabFunction"); tc.SelectedTab = (TabPage)Member(Form, tab); });
        }

        public void Dispose()
        {
            // The watcher stops first, so it no longer posts to a window that is closing.
            _watcher.Dispose();
            try
            {
                // as when the window closes: its receive handlers go first, then the links
                Call("NewMainView_FormClosed", null, null);
                Ui(() =>
                {
                    ((ComProtocol.CommunicationProtocolCU)Member(Form, "_comProtocolCU")).Close();
                    ((UsbHidNet.UsbCommunication)Member(Form, "_usbCommHid")).Finish();
                    ((System.Windows.Forms.Timer)Member(Form, "timer_keepaliveCU")).Enabled = false;
                });
                // Gives the UI thread 300 ms to run anything still queued before the form closes.
                Thread.Sleep(300);
                Ui(() => Form.Close());
            }
            catch (Exception) { }
            // the view model is one instance for the process: drop this window's handler
            var vm = ViewModelCommon.StaticViewModelCommon_c.ViewModelCommon;
            // Clearing the event's field drops every subscriber at once, so the next window's view
            // model no longer calls into this closed one.
            typeof(ViewModelCommon.ViewModelCommon_c).GetField("PropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, null);
        }
    }
}
