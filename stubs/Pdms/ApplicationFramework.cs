// Plain stand-in for the PDMS application framework: the add-in interface, the service manager
// and the command and window managers through which an add-in registers its commands and finds
// the main window. The host (stubs/PdmsHost) provides these services.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Aveva.ApplicationFramework
{
    /// <summary>An add-in the host loads and starts.</summary>
    public interface IAddin
    {
        string Name { get; }
        string Description { get; }
        void Start(ServiceManager serviceManager);
        void Stop();
    }

    /// <summary>Hands the host's services to add-ins by type.</summary>
    public class ServiceManager
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(object service) => services[service.GetType()] = service;

        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out object service) ? service : null;
    }
}

namespace Aveva.ApplicationFramework.Presentation
{
    /// <summary>A command the host can run by its key.</summary>
    public abstract class Command
    {
        public string Key { get; set; }

        public abstract void Execute();
    }

    public class CommandManager
    {
        public List<Command> Commands { get; } = new List<Command>();
    }

    public class WindowManager
    {
        public WindowManager(Form mainForm) { MainForm = mainForm; }

        /// <summary>The host's main window; its title carries the project code.</summary>
        public Form MainForm { get; }
    }
}
