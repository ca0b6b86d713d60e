using System;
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

namespace Tests
{
    /// <summary>
    /// Starts the add-in the way the PDMS host does and drives its window: controls are reached by
    /// their designer names, message boxes are closed and recorded.
    /// </summary>
    internal static class AddinHost
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(AddinHost).Assembly.Location);

        /// <summary>Runs the body on its own STA thread, as a WinForms host would.</summary>
        public static void Ui(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception ex) { error = ex; }
                finally
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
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

        public static T Get<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        public static void Click(object owner, string button) => Get<Button>(owner, button).PerformClick();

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
