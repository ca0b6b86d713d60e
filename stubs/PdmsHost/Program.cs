// Plain stand-in for the PDMS host program, doing the host's part and no more: a main window whose
// title carries the project code, the model's elements to pick the current element from, and a
// menu that runs the commands the loaded add-ins register.
// Usage: PdmsHost.exe <add-in assembly> [model file]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Aveva.ApplicationFramework;
using Aveva.ApplicationFramework.Presentation;
using Aveva.Pdms.Database;
using Aveva.Pdms.Shared;

namespace PdmsHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            string model = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "model.txt");
            DbElement.Load(model);

            Form main = new Form { Text = "PDMS Design - FA0101", Width = 420, Height = 520 };
            TreeView tree = new TreeView { Dock = DockStyle.Fill };
            foreach (DbElement element in DbElement.World) tree.Nodes.Add(Node(element));
            tree.AfterSelect += (s, e) => CurrentElement.Element = (DbElement)e.Node.Tag;
            tree.ExpandAll();
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem utilities = new ToolStripMenuItem("Utilities");
            menu.Items.Add(utilities);
            main.Controls.Add(tree);
            main.Controls.Add(menu);
            main.MainMenuStrip = menu;

            ServiceManager services = new ServiceManager();
            CommandManager commands = new CommandManager();
            services.AddService(commands);
            services.AddService(new WindowManager(main));
            if (args.Length > 0)
            {
                Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(args[0]));
                foreach (Type type in assembly.GetTypes().Where(t => typeof(IAddin).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    IAddin addin = (IAddin)Activator.CreateInstance(type);
                    int before = commands.Commands.Count;
                    addin.Start(services);
                    foreach (Command command in commands.Commands.Skip(before))
                    {
                        utilities.DropDownItems.Add(addin.Description, null, (s, e) => command.Execute());
                    }
                    main.FormClosed += (s, e) => addin.Stop();
                }
            }
            Application.Run(main);
        }

        private static TreeNode Node(DbElement element)
        {
            TreeNode node = new TreeNode(element.ToString()) { Tag = element };
            foreach (DbElement member in element.Members()) node.Nodes.Add(Node(member));
            return node;
        }
    }
}
