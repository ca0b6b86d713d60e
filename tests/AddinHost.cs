using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Aveva.ApplicationFramework;
using Aveva.ApplicationFramework.Presentation;
using Aveva.Pdms.Database;
using RenvoZo.ThermalMachinery.ExportISO;
using RenvoZo.ThermalMachinery.ExportISO.View;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the add-in the way the PDMS host does and drives its window: controls are reached by
    /// their designer names, message boxes are closed and recorded.
    /// </summary>
    internal static class AddinHost
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(AddinHost).Assembly.Location);

        /// <summary>Texts of the message boxes closed so far.</summary>
        public static readonly List<string> Messages = new List<string>();

        private static readonly List<Func<Form, bool>> handlers = new List<Func<Form, bool>>();

        /// <summary>Runs the action on the next form of that type that opens (a modal dialog included).</summary>
        public static void WhenOpen<T>(Action<T> action, Func<T, bool> match = null) where T : Form =>
            handlers.Add(form =>
            {
                if (!(form is T typed) || (match != null && !match(typed))) return false;
                try
                {
                    action(typed);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    form.Close();
                }
                return true;
            });

        private static Exception failure;

        /// <summary>Answers the next file dialog as a user would: types the file name, when given, and presses Open or Save.</summary>
        public static void AnswerFileDialog(string fileName = null) =>
            WhenOpen<Form>(form =>
            {
                object dialog = Get<object>(form, "owner");
                if (fileName != null) Get<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
                Get<Button>(dialog, "openSaveButton").PerformClick();
            }, form => form.GetType().Name == "DialogForm");

        /// <summary>Closes message boxes and serves WhenOpen handlers, also while a modal loop runs.</summary>
        private static void Watch(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name == "MessageBoxForm" && form.Visible)
                {
                    Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    form.Close();
                    continue;
                }
                Func<Form, bool> handler = handlers.FirstOrDefault(h => form.Visible && h(form));
                if (handler != null) handlers.Remove(handler);
            }
        }

        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static Thread uiThread;

        /// <summary>
        /// Runs the body on the one STA thread that serves every window of the run, as in a host
        /// program (Mono's WinForms posts background-worker completions to its first UI thread).
        /// </summary>
        public static void Ui(Action body)
        {
            lock (queue)
            {
                if (uiThread == null)
                {
                    uiThread = new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); }) { IsBackground = true };
                    uiThread.SetApartmentState(ApartmentState.STA);
                    uiThread.Start();
                }
            }
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { body(); }
                    catch (Exception ex) { error = ex; }
                    finally
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
                        done.Set();
                    }
                });
                done.Wait();
            }
            error = error ?? failure;
            failure = null;
            if (error != null) throw new Exception("UI thread failed", error);
        }

        /// <summary>Writes the add-in's settings file beside its assembly.</summary>
        public static void Configure(string connectionString, string templateShare)
        {
            File.WriteAllText(Path.Combine(Bin, "RenvoZo.ThermalMachinery.ExportISO.dll.config"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><connectionStrings>" +
                "<add name=\"StaffSql\" connectionString=\"" + System.Security.SecurityElement.Escape(connectionString) + "\" />" +
                "</connectionStrings><appSettings><add key=\"IsoTemplateShare\" value=\"" + System.Security.SecurityElement.Escape(templateShare) + "\" />" +
                "</appSettings></configuration>");
        }

        /// <summary>Loads the model, starts the add-in in a host window titled with the project code and runs its command.</summary>
        public static IsoDxfWithFrameForm Open(string title = "PDMS Design - FA0101")
        {
            DbElement.Load(Path.Combine(Bin, "model.txt"));
            Messages.Clear();
            handlers.Clear();
            System.Windows.Forms.Timer watcher = new System.Windows.Forms.Timer { Interval = 50 };
            watcher.Tick += Watch;
            watcher.Start();
            ServiceManager services = new ServiceManager();
            CommandManager commands = new CommandManager();
            services.AddService(commands);
            services.AddService(new WindowManager(new Form { Text = title }));
            new ExportIsoAddin().Start(services);
            commands.Commands.Single().Execute();
            IsoDxfWithFrameForm form = Application.OpenForms.OfType<IsoDxfWithFrameForm>().Single();
            Pump(200);
            return form;
        }

        public static T Get<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Raises the control's Click as a mouse click would, whichever tab it stands on.</summary>
        public static void Click(object owner, string control) => Click(Get<Control>(owner, control));

        public static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>Processes window messages for a while, closing any message box and keeping its text.</summary>
        public static void Pump(int milliseconds, Func<bool> until = null)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds && (until == null || !until()))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
