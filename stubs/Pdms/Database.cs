// Plain stand-in for the PDMS database: elements read from a small model file (model.txt), each
// line "TYPE NAME" or, for a component, "TYPE | description | material", indented two spaces per
// level below its owner.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Aveva.Pdms.Database
{
    public class DbAttribute
    {
        internal DbAttribute(string name) { Name = name; }

        public string Name { get; }
    }

    public static class DbAttributeInstance
    {
        public static readonly DbAttribute NAME = new DbAttribute("NAME");
        public static readonly DbAttribute TYPE = new DbAttribute("TYPE");
        public static readonly DbAttribute DESC = new DbAttribute("DESC");
        public static readonly DbAttribute MATR = new DbAttribute("MATR");
    }

    public class DbElement
    {
        private static readonly Dictionary<string, DbElement> byName = new Dictionary<string, DbElement>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        private readonly List<DbElement> members = new List<DbElement>();

        private DbElement(bool isValid) { IsValid = isValid; }

        public bool IsValid { get; }

        public DbElement Owner { get; private set; }

        /// <summary>The top elements of the loaded model.</summary>
        public static List<DbElement> World { get; } = new List<DbElement>();

        /// <summary>Loads the model file, replacing what was loaded before.</summary>
        public static void Load(string modelFile)
        {
            byName.Clear();
            World.Clear();
            List<DbElement> stack = new List<DbElement>();
            foreach (string raw in File.ReadAllLines(modelFile, Encoding.UTF8))
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                int level = (raw.Length - raw.TrimStart(' ').Length) / 2;
                string[] parts = raw.Trim().Split('|').Select(p => p.Trim()).ToArray();
                string[] head = parts[0].Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                DbElement element = new DbElement(true);
                element.attributes["TYPE"] = head[0].ToUpperInvariant();
                element.attributes["NAME"] = head.Length > 1 ? head[1] : "";
                element.attributes["DESC"] = parts.Length > 1 ? parts[1] : "";
                element.attributes["MATR"] = parts.Length > 2 ? parts[2] : "";
                stack.RemoveRange(Math.Min(level, stack.Count), stack.Count - Math.Min(level, stack.Count));
                if (stack.Count == 0)
                {
                    World.Add(element);
                }
                else
                {
                    element.Owner = stack[stack.Count - 1];
                    element.Owner.members.Add(element);
                }
                stack.Add(element);
                if (head.Length > 1) byName[head[1]] = element;
            }
        }

        /// <summary>The element of that name; an invalid element when there is none.</summary>
        public static DbElement GetElement(string name) =>
            name != null && byName.TryGetValue(name, out DbElement element) ? element : new DbElement(false);

        public string GetString(DbAttribute attribute)
        {
            if (!IsValid) throw new InvalidOperationException("Invalid element");
            return attributes.TryGetValue(attribute.Name, out string value) ? value : "";
        }

        /// <summary>Reads the attribute when it is set; returns false and leaves the value when it is not.</summary>
        public bool GetValidString(DbAttribute attribute, ref string value)
        {
            if (!IsValid || !attributes.TryGetValue(attribute.Name, out string found) || found.Length == 0) return false;
            value = found;
            return true;
        }

        public DbElement[] Members() => members.ToArray();

        public override string ToString() => IsValid ? GetString(DbAttributeInstance.TYPE) + " " + GetString(DbAttributeInstance.NAME) : "(invalid)";
    }
}

namespace Aveva.Pdms.Shared
{
    using Aveva.Pdms.Database;

    /// <summary>The element the user has picked in the host.</summary>
    public static class CurrentElement
    {
        public static DbElement Element { get; set; }
    }
}
