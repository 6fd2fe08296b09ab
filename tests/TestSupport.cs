using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using BusNavigatorHost;
using ControlDesk;
using ControlDesk.BusNavigatorInterfacesCD;
using torneTec.BusNavigator.BusConfigurationDocument;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>Runs test code on one thread with a message loop, as the host's UI thread.</summary>
    internal static class Ui
    {
        private static readonly Control s_Invoker = Start();

        private static Control Start()
        {
            Control invoker = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                invoker = new Control();
                invoker.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            User32Bridge.Register();
            return invoker;
        }

        public static void Run(System.Action action)
        {
            Exception error = null;
            s_Invoker.Invoke(new MethodInvoker(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            }));
            // Answers for dialogs that were not shown do not outlive the call.
            s_Invoker.Invoke(new MethodInvoker(() =>
            {
                s_Answers.ForEach(answer => Application.Idle -= answer);
                s_Answers.Clear();
            }));
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private static readonly List<EventHandler> s_Answers = new List<EventHandler>();

        /// <summary>Answers the next shown form of type T whose type name fits, from the modal loop.</summary>
        public static void WhenShown<T>(Action<T> answer, string typeName = null) where T : Form
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (typeName == null || f.GetType().Name == typeName));
                if (form != null)
                {
                    Application.Idle -= idle;
                    s_Answers.Remove(idle);
                    answer(form);
                }
            };
            s_Answers.Add(idle);
            Application.Idle += idle;
        }

        public static TControl Find<TControl>(Control parent, string name) where TControl : Control
        {
            return (TControl)parent.Controls.Find(name, true)[0];
        }

        /// <summary>Lets posted messages arrive.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }
    }

    /// <summary>The host's side of the adapter: its application object, error module and documents.</summary>
    public class HostSide : IDisposable
    {
        public readonly string Dir;
        public readonly SwampApplication Application;
        public readonly HostErrorModule Errors = new HostErrorModule();
        public HostBusComponent Documents { get; private set; }
        public BusNavigatorConfigurationAdapterCD Adapter { get; private set; }

        public HostSide(params string[] platforms)
        {
            Dir = Path.Combine(Path.GetTempPath(), "bn" + Guid.NewGuid().ToString("N").Substring(0, 8)) + "/";
            Directory.CreateDirectory(Dir);
            Application = new SwampApplication(platforms);
            Errors.Answer = (id, buttons) => DSERRBMW_UserEnum.dsERRBMW_OK;
            // The adapter and the views belong to the UI thread, as in the host.
            Ui.Run(() =>
            {
                Adapter = new BusNavigatorConfigurationAdapterCD();
                Documents = new HostBusComponent(new TabControl());
                Documents.Adapter = Adapter;
                Main.Swamp_ApplicationPtr = Application;
                Main.SetComponentReference(Documents, Errors);
            });
        }

        public IControlDeskBusConfigurationAdapter Main { get { return Adapter; } }
        public IControlDeskBusConfigurationAdapterEvents Events { get { return Adapter; } }
        public IControlDeskBusConfigurationAdapterGUIEvents Gui { get { return Adapter; } }
        public IControlDeskBusConfigurationAdapterNotifications Notifications { get { return Adapter; } }

        /// <summary>The Windows form of a path in the test folder, as a user types it.</summary>
        public string Win(string name)
        {
            return (Dir + name).Replace('/', '\\');
        }

        public string Write(string name, string text)
        {
            File.WriteAllText(Dir + name, text);
            return Win(name);
        }

        /// <summary>A CAN or LIN configuration file of the library stand-in.</summary>
        public void WriteCfg(string model, string protocol, int serviceId)
        {
            string suffix = protocol == "CAN" ? "_RTICANMM.cancfg" : "_RTILINMM.lincfg";
            Write(model + suffix, "Name=" + protocol + "_" + model + "\nDatabase=" + Win(model + ".dbc") +
                "\nMonitoringHostServiceId=" + serviceId + "\nMessage=291,EngineData,Output\nMessage=292,BrakeData,Input\n");
        }

        /// <summary>A single-processor SDF whose processor "model" has the given bus files.</summary>
        public string SingleSdf(params string[] protocols)
        {
            foreach (string protocol in protocols)
            {
                WriteCfg("model", protocol, protocol == "CAN" ? 3 : 4);
            }
            return Write("model.sdf", "[System]\nSystemType=SingleProcessorSystem\nRTP=model\n\n[model]\nBoardName=ds1006\nFile=model.x86\n");
        }

        /// <summary>A multi-processor SDF with processors "master" (CAN) and "slave" (LIN).</summary>
        public string MultiSdf()
        {
            WriteCfg("master", "CAN", 3);
            WriteCfg("slave", "LIN", 4);
            return Write("mp.sdf", "[System]\nSystemType=MultiProcessorSystem\nRTP1=master\nRTP2=slave\n\n[master]\nBoardName=ds1006\nFile=master.x86\n\n[slave]\nBoardName=ds1006\nFile=slave.x86\n");
        }

        /// <summary>The navigator control the host shows; use it on the UI thread.</summary>
        public Control Navigator
        {
            get
            {
                int handle;
                Main.CreateNavigatorControl(out handle);
                return Control.FromHandle((IntPtr)handle);
            }
        }

        /// <summary>The configuration node of the navigator tree, or null; use it on the UI thread.</summary>
        public TreeNode Root
        {
            get
            {
                TreeView tree = (TreeView)Navigator.Controls[0];
                return tree.Nodes.Count > 0 ? tree.Nodes[0] : null;
            }
        }

        /// <summary>The configuration document the navigator shows, or null.</summary>
        public BusConfiguration Document
        {
            get
            {
                TreeNode root = null;
                Ui.Run(() => root = Root);
                return root == null ? null : (BusConfiguration)root.Tag;
            }
        }

        public int[] Ids(string kind)
        {
            return Errors.Entries.Where(e => e.Kind == kind).Select(e => e.ErrorId).ToArray();
        }

        /// <summary>Answers the SDF dialog with a path and platform and presses OK.</summary>
        public static void AnswerFileDialog(string path, string platform)
        {
            Ui.WhenShown<SDFFileSelectionDialog>(dialog =>
            {
                Ui.Find<TextBox>(dialog, "txtPathName").Text = path;
                Ui.Find<ComboBox>(dialog, "cmbAvailablePlatforms").SelectedItem = platform;
                Ui.Find<Button>(dialog, "btnOK").PerformClick();
                if (dialog.Visible)
                {
                    dialog.Close();
                }
            });
        }

        /// <summary>Answers the file dialog of Save and Save As with a path and presses Save.</summary>
        public static void AnswerSaveDialog(string path)
        {
            Ui.WhenShown<Form>(dialog =>
            {
                dialog.Controls.OfType<ComboBox>().ElementAt(1).Text = path;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
            }, "DialogForm");
        }

        /// <summary>Opens the saved configuration through the dialog in Open mode.</summary>
        public bool Open(string xml, string platform = "NoBoard")
        {
            bool result = false;
            Ui.Run(() =>
            {
                AnswerFileDialog(xml, platform);
                result = Main.OpenBusConfiguration();
            });
            return result;
        }

        /// <summary>Save As into the given file.</summary>
        public void SaveAs(string xml)
        {
            Ui.Run(() =>
            {
                AnswerSaveDialog(xml);
                Main.SaveBusConfigurationAs();
            });
        }

        /// <summary>File > New with the given SDF and platform.</summary>
        public bool Create(string sdf, string platform = "NoBoard")
        {
            bool result = false;
            Ui.Run(() =>
            {
                AnswerFileDialog(sdf, platform);
                result = Main.CreateBusConfiguration();
            });
            return result;
        }

        public void Dispose()
        {
            Ui.Run(() => Notifications.WBShutdown());
        }
    }
}
