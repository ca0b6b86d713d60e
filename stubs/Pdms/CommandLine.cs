// Plain stand-in for the PDMS command line. It carries out the ISODRAFT sequence the add-in sends:
// ISODRAFTMODE, $M "<option file>", FILE DXF "<base>" SINGLE, DETAIL PIPE|BRAN <name>, EXIT.
// DETAIL writes one ASCII DXF sheet (GB2312) per branch at the base path: <base>_001.dxf, ...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aveva.Pdms.Database;

namespace Aveva.Pdms.Utilities.CommandLine
{
    public class PdmsMessage
    {
        private readonly string text;

        internal PdmsMessage(string text) { this.text = text; }

        public string MessageText() => text;
    }

    public class Command
    {
        private static bool isodraftMode;
        private static string optionFile;
        private static string dxfBase;
        private readonly string text;

        private Command(string text) { this.text = text; }

        /// <summary>Set when the command failed; null after a command that succeeded.</summary>
        public PdmsMessage Error { get; private set; }

        public static Command CreateCommand(string text) => new Command(text);

        /// <summary>
        /// This stub recognises only ISODRAFTMODE, EXIT, $M, FILE DXF and DETAIL and rejects any
        /// other line as unknown, whereas the PDMS command line runs any command text.
        /// </summary>
        public bool RunInPdms()
        {
            Error = null;
            string line = text.Trim();
            Match quoted = Regex.Match(line, "\"(.*)\"");
            string argument = quoted.Success ? quoted.Groups[1].Value.Replace("\\\\", "\\") : "";
            if (line.Equals("ISODRAFTMODE", StringComparison.OrdinalIgnoreCase)) isodraftMode = true;
            else if (line.Equals("EXIT", StringComparison.OrdinalIgnoreCase)) isodraftMode = false;
            else if (!isodraftMode) Error = new PdmsMessage("(41,8) Command not available outside ISODRAFT: " + line);
            else if (line.StartsWith("$M", StringComparison.OrdinalIgnoreCase)) optionFile = File.Exists(argument) ? argument : null;
            else if (line.StartsWith("FILE DXF", StringComparison.OrdinalIgnoreCase)) dxfBase = argument;
            else if (line.StartsWith("DETAIL ", StringComparison.OrdinalIgnoreCase)) Detail(line.Substring(7).Trim());
            else Error = new PdmsMessage("(41,2) Unknown command: " + line);
            return Error == null;
        }

        private void Detail(string arguments)
        {
            string[] parts = arguments.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (optionFile == null)
            {
                Error = new PdmsMessage("(61,12) No readable option file loaded");
                return;
            }
            if (parts.Length < 2 || string.IsNullOrEmpty(dxfBase))
            {
                Error = new PdmsMessage("(61,15) DETAIL needs an element and a FILE DXF destination");
                return;
            }
            DbElement element = DbElement.GetElement(parts[1]);
            string type = parts[0].ToUpperInvariant();
            if (!element.IsValid)
            {
                Error = new PdmsMessage("(2,109) Element " + parts[1] + " not found");
                return;
            }
            if ((type != "PIPE" && type != "BRAN") || element.GetString(DbAttributeInstance.TYPE) != type)
            {
                Error = new PdmsMessage("(61,20) " + parts[1] + " is not a " + type);
                return;
            }
            List<DbElement> branches = type == "BRAN" ? new List<DbElement> { element } :
                element.Members().Where(m => m.GetString(DbAttributeInstance.TYPE) == "BRAN").ToList();
            // Sheets come from IsoSheet's simple layout, one per branch with components drawn as a
            // zigzag, not the isometric ISODRAFT draws from the option file's settings.
            for (int i = 0; i < branches.Count; i++)
            {
                string file = string.Format(CultureInfo.InvariantCulture, "{0}_{1:000}.dxf", dxfBase, i + 1);
                File.WriteAllText(file, IsoSheet.Write(branches[i], i + 1, branches.Count), Encoding.GetEncoding("gb2312"));
            }
        }
    }

    /// <summary>Writes one ISO sheet: an A2 border, the branch as lines, its name and a bill of materials on the right.</summary>
    internal static class IsoSheet
    {
        private const double Width = 594, Height = 420, TableX = 458;

        public static string Write(DbElement branch, int sheet, int sheets)
        {
            StringBuilder dxf = new StringBuilder();
            void Pair(object code, object value) => dxf.Append(code).Append("\r\n").Append(value).Append("\r\n");
            string F(double v) => v.ToString("0.000", CultureInfo.InvariantCulture);
            void Line(double x1, double y1, double x2, double y2, string layer)
            {
                Pair(0, "LINE"); Pair(8, layer); Pair(10, F(x1)); Pair(20, F(y1)); Pair(11, F(x2)); Pair(21, F(y2));
            }
            void Text(string value, double x, double y, double height)
            {
                Pair(0, "TEXT"); Pair(8, "TEXT"); Pair(7, "STANDARD"); Pair(10, F(x)); Pair(20, F(y)); Pair(40, F(height)); Pair(1, value);
            }

            Pair(0, "SECTION"); Pair(2, "HEADER");
            Pair(9, "$ACADVER"); Pair(1, "AC1009");
            Pair(9, "$DWGCODEPAGE"); Pair(3, "ANSI_936");
            Pair(9, "$LIMMIN"); Pair(10, F(0)); Pair(20, F(0));
            Pair(9, "$LIMMAX"); Pair(10, F(Width)); Pair(20, F(Height));
            Pair(9, "$TEXTSTYLE"); Pair(7, "STANDARD");
            Pair(0, "ENDSEC");
            Pair(0, "SECTION"); Pair(2, "TABLES");
            Pair(0, "TABLE"); Pair(2, "LTYPE");
            Pair(0, "LTYPE"); Pair(2, "DASHED"); Pair(3, "__ __ __"); Pair(72, 65); Pair(73, 2); Pair(40, F(9)); Pair(49, F(6)); Pair(49, F(-3));
            Pair(0, "ENDTAB");
            Pair(0, "TABLE"); Pair(2, "STYLE");
            Pair(0, "STYLE"); Pair(2, "STANDARD"); Pair(40, F(0)); Pair(41, F(1)); Pair(3, "txt");
            Pair(0, "ENDTAB");
            Pair(0, "ENDSEC");
            Pair(0, "SECTION"); Pair(2, "ENTITIES");

            // border
            Pair(0, "POLYLINE"); Pair(8, "BORDER"); Pair(66, 1); Pair(70, 1);
            foreach (var p in new[] { (0.0, 0.0), (Width, 0.0), (Width, Height), (0.0, Height) })
            {
                Pair(0, "VERTEX"); Pair(8, "BORDER"); Pair(10, F(p.Item1)); Pair(20, F(p.Item2));
            }
            Pair(0, "SEQEND");
            Line(TableX, 0, TableX, Height, "TABLE");

            // the branch, one segment per component, turning at every other one
            DbElement[] components = branch.Members();
            double x = 40, y = 80;
            for (int i = 0; i < components.Length; i++)
            {
                double nx = i % 2 == 0 ? x + 40 : x, ny = i % 2 == 0 ? y : y + 30;
                Line(x, y, nx, ny, "PIPE");
                x = nx;
                y = ny;
            }

            // bill of materials
            Text("材料明细表", TableX + 5, Height - 12, 4);
            Text("编号", TableX + 5, Height - 22, 3);
            Text("材料", TableX + 80, Height - 22, 3);
            for (int i = 0; i < components.Length; i++)
            {
                double rowY = Height - 32 - i * 8;
                Text((i + 1).ToString(CultureInfo.InvariantCulture), TableX + 5, rowY, 2.5);
                Text(components[i].GetString(DbAttributeInstance.DESC), TableX + 15, rowY, 2.5);
                Text(components[i].GetString(DbAttributeInstance.MATR), TableX + 80, rowY, 2.5);
            }

            // the branch name in the title corner, and the continuation to the next sheet
            Text(branch.GetString(DbAttributeInstance.NAME), Width - 60, 10, 3.5);
            if (sheet < sheets)
            {
                Text("CONT. ON", x + 5, y + 5, 2.5);
                Text("CONNECTDRAWING " + (sheet + 1).ToString(CultureInfo.InvariantCulture), x + 5, y - 5, 2.5);
            }
            Pair(0, "ENDSEC");
            Pair(0, "EOF");
            return dxf.ToString();
        }
    }
}
