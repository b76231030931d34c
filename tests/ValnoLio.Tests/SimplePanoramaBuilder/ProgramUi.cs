using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ValnoLio.Frameworks.Threading.Timer;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.WindowsUI.SimplePanoramaBuilder;
using Xunit;

namespace ValnoLio.Tests.SimplePanoramaBuilder
{
    /// <summary>
    /// Alone: the program finds (and kills) PTGui stitcher processes by name, machine-wide, as other
    /// parts' tests do; and it shares static state between its windows.
    /// </summary>
    [CollectionDefinition("SimplePanoramaBuilder", DisableParallelization = true)]
    public class SimplePanoramaBuilderCollection
    {
    }

    /// <summary>
    /// Runs SimplePanoramaBuilder's windows in the test's thread as a user would: the program's own
    /// handlers are invoked, and each dialog the program opens is answered by a timer on this thread
    /// (When&lt;T&gt;: what the user does in a form; message boxes are read into Messages and answered
    /// by Answer). Pump keeps the window's messages flowing while the program's threads work.
    /// </summary>
    internal sealed class ProgramUi : IDisposable
    {
        public static readonly string ProgramDir = AppDomain.CurrentDomain.BaseDirectory;

        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        static ProgramUi()
        {
            // Application.StartupPath (Tools\ffmpeg.exe, Info\b\*.bat) is the started program's
            // folder: the program here, not the test host.
            mono_runtime_set_main_args(1, new[] { Path.Combine(ProgramDir, "ValnoLio.WindowsUI.SimplePanoramaBuilder.exe") });
        }

        public readonly List<string> Messages = new List<string>();
        public Func<string, DialogResult> Answer = text => DialogResult.OK;
        public MainForm Main;
        private readonly Dictionary<string, Action<Form>> handlers = new Dictionary<string, Action<Form>>();
        private readonly Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

        public ProgramUi()
        {
            timer.Tick += Tick;
            timer.Start();
        }

        /// <summary>What the user does when a form of type T opens.</summary>
        public void When<T>(Action<T> act) where T : Form
        {
            handlers[typeof(T).Name] = form => act((T)form);
        }

        /// <summary>Types the path into the open or save dialog and confirms it.</summary>
        public void WhenFileDialog(string path)
        {
            handlers["DialogForm"] = form =>
            {
                object dialog = Field<object>(form, "owner");
                Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Field<Button>(dialog, "openSaveButton").PerformClick();
            };
        }

        private void Tick(object sender, EventArgs e)
        {
            Form[] forms;
            try
            {
                forms = Application.OpenForms.Cast<Form>().ToArray();
            }
            catch (InvalidOperationException)
            {
                return;
            }
            foreach (Form form in forms)
            {
                if (!form.IsHandleCreated || !form.Visible || form == Main)
                {
                    continue;
                }
                if (seen.ContainsKey(form))
                {
                    // A dialog still open a minute after it was answered: the test fails instead of hanging.
                    if (seen[form] < DateTime.Now.AddSeconds(-60))
                    {
                        seen[form] = DateTime.MaxValue;
                        lock (Messages)
                        {
                            Messages.Add("stuck: " + form.GetType().Name);
                        }
                        form.BeginInvoke(new Action(() => form.DialogResult = DialogResult.Cancel));
                    }
                    continue;
                }
                Action<Form> handler;
                if (form.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm")
                {
                    seen[form] = DateTime.Now;
                    string text = Field<string>(form, "msgbox_text");
                    lock (Messages)
                    {
                        Messages.Add(text);
                    }
                    DialogResult answer = Answer(text);
                    form.BeginInvoke(new Action(() => form.DialogResult = answer));
                }
                else if (handlers.TryGetValue(form.GetType().Name, out handler))
                {
                    seen[form] = DateTime.Now;
                    form.BeginInvoke(new Action(() => handler(form)));
                }
                else
                {
                    seen[form] = DateTime.Now;
                }
            }
        }

        public bool Said(string text)
        {
            lock (Messages)
            {
                return Messages.Contains(text);
            }
        }

        /// <summary>Keeps the windows working until done() holds.</summary>
        public void Pump(Func<bool> done, int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("messages: " + string.Join(" | ", Messages));
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Starts the program's main window: the camera-model dialog first.</summary>
        public MainForm Start(string model = "TE-SE-3")
        {
            When<FormAutoType>(form =>
            {
                Control<ComboBox>(form).Text = model;
                Button(form, "确定").PerformClick();
            });
            Main = new MainForm();
            Main.Show();
            Pump(() => Main.Visible && Field<ITimer>(Main, "messageTimer") != null);
            return Main;
        }

        /// <summary>Fills the load dialog (6 or 7 lenses) with the shoot and confirms it.</summary>
        public void Fill(Form load, Shoot shoot, string output = null)
        {
            for (int i = 0; i < shoot.Cameras.Count; i++)
            {
                Field<TextBox>(load, "photoPathText" + (i + 1)).Text = shoot.Cameras[i];
            }
            Field<TextBox>(load, "photoInfoPathText").Text = shoot.Info;
            Field<TextBox>(load, "photoOutPath").Text = output ?? shoot.Output;
        }

        /// <summary>Loads the shoot through the main window's load button.</summary>
        public void Load(Shoot shoot, Action<Form> more = null)
        {
            Action<Form> load = form =>
            {
                Fill(form, shoot);
                if (more != null)
                {
                    more(form);
                }
                Field<Button>(form, "uploadBtn").PerformClick();
            };
            When<ClientMainForm>(form => load(form));
            When<ClientMainFormPro>(form => load(form));
            Click(Main, "newPanoramaBtn");
        }

        public IList<WorkItemState> Rows
        {
            get { return (IList<WorkItemState>)typeof(MainForm).GetField("panoramaWorkItemList1", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
        }

        public string OutDir
        {
            get { return Path.Combine(Field<Label>(Main, "labelOut").Text, "Out"); }
        }

        /// <summary>Starts a stitch run and waits until the program ends it.</summary>
        public void Stitch(string done = "全景图片拼合完成！", int seconds = 120)
        {
            Click(Main, "stitchBtn");
            Pump(() => Said(done) && Field<bool>(Main, "btnProperty"), seconds);
        }

        public static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Control<T>(Control parent, int index = 0) where T : Control
        {
            return Controls(parent).OfType<T>().ElementAt(index);
        }

        public static Button Button(Control parent, string text)
        {
            return Controls(parent).OfType<Button>().First(b => b.Text == text);
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                {
                    yield return grandChild;
                }
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            if (Main != null)
            {
                Field<ITimer>(Main, "messageTimer").Stop();
                Main.Close();
                Main.Dispose();
            }
        }
    }
}
