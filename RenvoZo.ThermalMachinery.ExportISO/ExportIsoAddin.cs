/*
 * Registers an add-in with the host: Start sets the solution name, starts logging under the
 * add-in's Name, fetches the command and window managers from the service manager and adds one
 * command. Running that command shows the form returned by IsoDxfWithFrameForm.GetInstance,
 * passing it the main window's current title.
 */
using Aveva.ApplicationFramework;
using Aveva.ApplicationFramework.Presentation;
using RenvaZa;
using RenvaZa.Log;
using RenvoZo.ThermalMachinery.ExportISO.View;

namespace RenvoZo.ThermalMachinery.ExportISO
{
    /// <summary>
    /// 插件入口：PDMS 加载并启动后注册"ISO智能出图"命令
    /// </summary>
    public class ExportIsoAddin : IAddin
    {
        public string Name => "RenvoZo.ThermalMachinery.ExportISO";

        public string Description => "ISO智能出图";

        public void Start(ServiceManager serviceManager)
        {
            Config.SolutionName = "GALLALORSystem";
            LogHelper.Initialize(Name);
            // GetService returns null for a service the host lacks; the casts then give null, and
            // a missing CommandManager fails on the next line but one.
            CommandManager commandManager = (CommandManager)serviceManager.GetService(typeof(CommandManager));
            WindowManager windowManager = (WindowManager)serviceManager.GetService(typeof(WindowManager));
            commandManager.Commands.Add(new ExportIsoCommand(windowManager));
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// 打开ISO出图窗口；窗口标题中的项目代号（FA+数字）取自PDMS主窗口标题
    /// </summary>
    public class ExportIsoCommand : Command
    {
        private readonly WindowManager windowManager;

        public ExportIsoCommand(WindowManager windowManager)
        {
            this.windowManager = windowManager;
            this.Key = "RenvoZo.ExportISO.IsoDxfWithFrameForm";
        }

        public override void Execute()
        {
            // The title is read each time the command runs, not once at start-up.
            IsoDxfWithFrameForm.GetInstance(windowManager.MainForm.Text).Show();
        }
    }
}
