/*
 * Runs a demo of the shared library in order: logging, a JSON cache round trip, then one two-row
 * table written to and read back from an xlsx file and a SQLite database, printing each read-back
 * value.
 */
using RenvaZa;
using RenvaZa.Excel;
using RenvaZa.Json;
using RenvaZa.Log;
using RenvaZa.SQLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Example
{
    /// <summary>
    /// 共享库示例：写日志、Json缓存、Excel读写、SQLite表
    /// </summary>
    internal class Program
    {
        private static void Main()
        {
            LogHelper.Initialize("Example");
            LogHelper.Info("示例开始");
            Console.WriteLine("日志目录：" + Path.Combine(Config.MyLog_Path, "Example"));

            CacheTools.Save(new Dictionary<string, string> { { "项目", "FA0101" } }, "example.json");
            Console.WriteLine("Json读回：项目 = " + CacheTools.Read<Dictionary<string, string>>("example.json")["项目"]);

            DataTable table = new DataTable("drawings");
            table.Columns.Add("图号");
            table.Columns.Add("图名");
            table.Rows.Add("FA0101-J0604-1", "P-101(1-2)");
            table.Rows.Add("FA0101-J0604-2", "P-101(2-2)");
            string folder = Path.Combine(Path.GetTempPath(), "renvaza-example");
            // The folder must exist before the Excel file is written and before File.Delete below,
            // which throws for a missing directory but not for a missing file.
            Directory.CreateDirectory(folder);
            string excel = Path.Combine(folder, "drawings.xlsx");
            ExcelHelper.DataTableToExcel(table, excel);
            DataTable read = ExcelHelper.ExcelToDataTable(excel, true);
            Console.WriteLine($"Excel读回：{read.Rows.Count} 行，首行 {read.Rows[0][0]} {read.Rows[0][1]}");

            string db = Path.Combine(folder, "drawings.db");
            // Removing the database file left by an earlier run means each run starts from a new
            // one.
            File.Delete(db);
            SQLiteHelper.CreateDB(db);
            SQLiteHelper.SaveDBTable(table, "drawings", db);
            DataTable rows = SQLiteHelper.ReadDBTable("drawings", db);
            // Index 1 is the second of the two rows added above, so reading back fewer rows throws
            // here.
            Console.WriteLine($"SQLite读回：{rows.Rows.Count} 行，末行 {rows.Rows[1]["图号"]} {rows.Rows[1]["图名"]}");
        }
    }
}
