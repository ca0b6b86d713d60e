/*
 * Moves data between Excel workbooks and DataTables by two routes. The NPOI readers parse .xls or
 * .xlsx streams cell by cell into string-column tables. ToDataTable reads every sheet through
 * OleDb into a DataSet, and GetExcelTable, GetMultipleTable and GetSingleTable reshape that
 * DataSet into named tables. The writers, DataTableToExcel and OutputExcel, build a whole workbook
 * in memory, with column names in row 0 and values as text from row 1, and then save it. The
 * format is picked from the path's extension, every member is static, and no state is kept between
 * calls.
 */
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;

using RenvaZa.Log;

namespace RenvaZa.Excel
{
    public class ExcelHelper
    {
        /// <summary>
        /// 将DataTable写入Excel
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="excelPath"></param>
        /// <returns></returns>
        public static bool DataTableToExcel(DataTable dataTable, string excelPath)
        {
            // Every failure, from an unsupported extension to a file that cannot be written, ends
            // in a false result with no detail passed back.
            try
            {
                IWorkbook workbook = null;

                // ".xlsx" is tested first because ".xls" is a substring of ".xlsx". The match may
                // sit anywhere after the first character of the path, so a path containing ".xls"
                // followed by other text still selects the .xls format.
                if (excelPath.IndexOf(".xlsx") > 0)
                {
                    workbook = new XSSFWorkbook();
                }
                else if (excelPath.IndexOf(".xls") > 0)
                {
                    workbook = new HSSFWorkbook();
                }
                if (workbook != null)
                {
                    // One sheet with the library's default name receives the whole table.
                    ISheet sheet = workbook.CreateSheet();

                    // Row 0 takes the column names, so data row i of the table lands in sheet row
                    // i + 1.
                    for (int i = 0; i < dataTable.Columns.Count; i++)
                    {
                        string str = dataTable.Columns[i].ColumnName;

                        IRow row = sheet.GetRow(0);
                        if (row == null)
                        {
                            row = sheet.CreateRow(0);
                        }

                        ICell cell = row.GetCell(i, MissingCellPolicy.RETURN_NULL_AND_BLANK);
                        if (cell == null)
                        {
                            cell = row.CreateCell(i);
                        }
                        cell.SetCellValue(str);
                    }
                    //3、设置内容行单元格中的值

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        DataRow row = dataTable.Rows[i];

                        //行列从0开始，但是第0行要设置列头，所以跳过第0行
                        for (int j = 0; j < dataTable.Columns.Count; j++)
                        {
                            // Every value is written as text through ToString, so DBNull gives an
                            // empty string and numbers or dates are stored in the sheet as
                            // strings.
                            string content = row[j].ToString();

                            IRow irow = sheet.GetRow(i + 1);
                            if (irow == null)
                            {
                                irow = sheet.CreateRow(i + 1);
                            }

                            ICell cell = irow.GetCell(j, MissingCellPolicy.RETURN_NULL_AND_BLANK);
                            if (cell == null)
                            {
                                cell = irow.CreateCell(j);
                            }
                            cell.SetCellValue(content);
                        }
                    }
                    //4、写入Excel表
                    try
                    {
                        // FileMode.Create replaces an existing file of the same name or makes a
                        // new one.
                        using (FileStream fs = new FileStream(excelPath, FileMode.Create, FileAccess.ReadWrite))
                        {
                            try
                            {
                                // The stream stays open for the finally below, which flushes and closes it.
                                workbook.Write(fs, true);
                            }
                            finally
                            {
                                fs.Flush();
                                fs.Close();
                            }
                        }

                    }
                    finally
                    {
                        // The workbook is closed even when saving fails; the exception then
                        // reaches the outer catch and the method returns false.
                        workbook.Close();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 将Excel的第一个Sheet转换为DataTable
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="isColumnName"></param>
        /// <returns></returns>
        public static DataTable ExcelToDataTable(string filePath, bool isColumnName)
        {
            // The result is an empty table when the extension matches neither format, a table of
            // rows when reading succeeds, and null on any exception.
            DataTable dataTable = new DataTable();
            DataColumn column = null;
            {
                DataRow dataRow = null;
                IWorkbook workbook = null;
                ISheet sheet = null;
                IRow row = null;
                ICell cell = null;
                // Rows before startRow are skipped when reading content; it becomes 1 only when
                // the first row holds the column names.
                int startRow = 0;
                try
                {
                    // FileShare.ReadWrite lets the file be opened while another process still has
                    // it open for reading or writing.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        try
                        {
                            if (filePath.IndexOf(".xlsx") > 0)
                            {
                                workbook = new XSSFWorkbook(fs);
                            }
                            else if (filePath.IndexOf(".xls") > 0)
                            {
                                workbook = new HSSFWorkbook(fs);
                            }
                            if (workbook != null)
                            {
                                sheet = workbook.GetSheetAt(0);
                                // When neither extension matches, the workbook stays null and the
                                // empty table created above is returned after RemoveEmpty.
                                dataTable = new DataTable();
                                if (sheet != null)
                                {
                                    // LastRowNum is the zero-based index of the last row, so a
                                    // sheet needs at least two rows to be read; a sheet with a
                                    // single row yields a table with no columns and no rows.
                                    int rowCount = sheet.LastRowNum;//总行数
                                    if (rowCount > 0)
                                    {
                                        // The first row fixes the column span for the whole sheet.
                                        // If row 0 does not exist, firstRow is null, the next line
                                        // throws and the method returns null.
                                        IRow firstRow = sheet.GetRow(0);//第一行
                                        // LastCellNum is one past the last cell index, so gaps in
                                        // the header row are counted: cells in A, B and D give 4.
                                        int cellCount = firstRow.LastCellNum; //列数
                                        #region "列数"
                                        if (isColumnName)
                                        {
                                            startRow = 1;//如果第一行为列名，则从第二行开始读取
                                            // Columns run from FirstCellNum up to LastCellNum
                                            // minus one. With header cells in B to D, FirstCellNum
                                            // is 1 and LastCellNum is 4, giving three columns;
                                            // without header names they are called column2,
                                            // column3 and column4.
                                            for (int c = firstRow.FirstCellNum; c < cellCount; c++)
                                            {
                                                cell = firstRow.GetCell(c);
                                                // A gap in the header gets a generated name, so every
                                                // sheet column keeps its own table column.
                                                column = new DataColumn(cell != null && cell.StringCellValue != null ? cell.StringCellValue : "column" + (c + 1));
                                                // Two header cells with the same text make
                                                // Columns.Add throw a duplicate-name exception, and
                                                // the whole read then returns null.
                                                dataTable.Columns.Add(column);
                                            }
                                        }
                                        else
                                        {
                                            for (int c = firstRow.FirstCellNum; c < cellCount; c++)
                                            {
                                                column = new DataColumn("column" + (c + 1));
                                                dataTable.Columns.Add(column);
                                            }
                                        }
                                        #endregion

                                        #region "内容"
                                        // From here on, cellCount is the number of table columns
                                        // rather than LastCellNum, so that j indexes the DataRow
                                        // directly.
                                        cellCount = dataTable.Columns.Count;
                                        // The bound is inclusive because rowCount is the index of
                                        // the last row, not a count.
                                        for (int i = startRow; i <= rowCount; i++)//总行数
                                        {
                                            row = sheet.GetRow(i);
                                            if (row != null)
                                            {
                                                dataRow = dataTable.NewRow();
                                                // Table column j holds sheet column j counted from
                                                // the first header cell.
                                                for (int j = 0; j < cellCount; j++)//列数
                                                {
                                                    // The sheet is read at the same offset as the
                                                    // header. Cells to the left of the first header
                                                    // cell, or beyond the last one, are never read.
                                                    cell = row.GetCell(j + firstRow.FirstCellNum);
                                                    if (cell == null)
                                                    {

                                                        // A missing cell becomes an empty string, so
                                                        // RemoveEmpty can treat it like a blank cell.
                                                        dataRow[j] = "";
                                                        continue;
                                                    }
                                                    // Cell types not listed, such as formulas, booleans
                                                    // and errors, leave the field as DBNull. DBNull
                                                    // converts to an empty string, so RemoveEmpty treats
                                                    // such cells as empty.
                                                    switch (cell.CellType)
                                                    {

                                                        case CellType.Blank:
                                                            dataRow[j] = "";
                                                            break;

                                                        case CellType.Numeric:
                                                            // Only these four built-in format indices are read
                                                            // as dates; every other numeric format, custom date
                                                            // formats included, is read as a double. The columns
                                                            // are created without a type, so they are string
                                                            // columns, and dates and numbers are stored as their
                                                            // text.
                                                            short format = cell.CellStyle.DataFormat;
                                                            //对时间格式（2015.12.5、2015/12/5、2015-12-5等）的处理
                                                            if (format == 14 || format == 31 || format == 57 || format == 58)
                                                                dataRow[j] = cell.DateCellValue;
                                                            else
                                                                dataRow[j] = cell.NumericCellValue;
                                                            break;
                                                        case CellType.String:
                                                            dataRow[j] = cell.StringCellValue;
                                                            break;
                                                    }
                                                }
                                                // Rows are added even when every field is empty;
                                                // RemoveEmpty drops them once the whole sheet has
                                                // been read.
                                                dataTable.Rows.Add(dataRow);
                                            }
                                        }
                                        #endregion
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string str = ex.Message;
                            // The exception is rethrown so the outer catch turns it into a null
                            // result.
                            throw;
                        }
                        finally
                        {
                            fs.Close();
                        }
                    }
                    // Rows with only empty or whitespace values are removed before the table is
                    // returned.
                    RemoveEmpty(dataTable);
                    return dataTable;
                }
                catch (Exception ex)
                {
                    // A missing file, an unreadable workbook or a bad header all end here with
                    // null.
                    return null;
                }
            }
        }

        /// <summary>
        /// 将Excel转换为多个名字对应的DataTable
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="isColumnName"></param>
        /// <returns></returns>
        public static Dictionary<string, DataTable> ExcelToDicDataTable(string filePath, bool isColumnName)
        {
            // The result has three possible forms: a table for each sheet, null when a sheet fails
            // to parse, or an empty dictionary when the file cannot be opened.
            Dictionary<string, DataTable> dic = new Dictionary<string, DataTable>();
            IWorkbook workbook = null;
            int startRow = 0;
            try
            {
                // File.OpenRead allows other processes only to read, so a file held open for
                // writing elsewhere fails here and the outer catch returns an empty dictionary.
                using (var stream = File.OpenRead(filePath))
                {
                    try
                    {
                        if (filePath.IndexOf(".xlsx") > 0)
                        {
                            workbook = new XSSFWorkbook(stream);
                        }
                        else if (filePath.IndexOf(".xls") > 0)
                        {
                            workbook = new HSSFWorkbook(stream);
                        }
                        if (workbook != null)
                        {
                            // Each sheet gets an entry, and sheets with fewer than two rows get an
                            // empty table. Column and cell handling follow ExcelToDataTable
                            // exactly.
                            for (int k = 0; k < workbook.NumberOfSheets; k++)
                            {
                                ISheet sheet = workbook.GetSheetAt(k);
                                DataTable dtTable = new DataTable();
                                if (sheet != null)
                                {
                                    int rowCount = sheet.LastRowNum;//总行数
                                    if (rowCount > 0)
                                    {
                                        IRow firstRow = sheet.GetRow(0);//第一行
                                        // As in the single-sheet reader, LastCellNum is one past
                                        // the last cell index, so gaps in the header row are
                                        // counted: cells in A, B and D give 4.
                                        int cellCount = firstRow.LastCellNum; //列数
                                        if (isColumnName)
                                        {
                                            // startRow is declared outside the sheet loop, but
                                            // isColumnName is the same for every sheet, so every
                                            // sheet starts at the same row.
                                            startRow = 1;//如果第一行为列名，则从第二行开始读取
                                            for (int c = firstRow.FirstCellNum; c < cellCount; c++)
                                            {
                                                ICell cell = firstRow.GetCell(c);
                                                // A gap in the header gets a generated name, so every
                                                // sheet column keeps its own table column.
                                                DataColumn column = new DataColumn(cell != null && cell.StringCellValue != null ? cell.StringCellValue : "column" + (c + 1));
                                                dtTable.Columns.Add(column);
                                            }
                                        }
                                        else
                                        {
                                            for (int c = firstRow.FirstCellNum; c < cellCount; c++)
                                            {
                                                DataColumn column = new DataColumn("column" + (c + 1));
                                                dtTable.Columns.Add(column);
                                            }
                                        }

                                        // Table column j holds sheet column j counted from the first
                                        // header cell.
                                        cellCount = dtTable.Columns.Count;
                                        for (int i = startRow; i <= rowCount; i++)//总行数
                                        {
                                            IRow row = sheet.GetRow(i);
                                            if (row != null)
                                            {
                                                DataRow dataRow = dtTable.NewRow();
                                                for (int j = 0; j < cellCount; j++)//列数
                                                {
                                                    ICell cell = row.GetCell(j + firstRow.FirstCellNum);
                                                    if (cell == null)
                                                    {

                                                        dataRow[j] = "";
                                                        continue;
                                                    }
                                                    switch (cell.CellType)
                                                    {

                                                        case CellType.Blank:
                                                            dataRow[j] = "";
                                                            break;

                                                        case CellType.Numeric:
                                                            short format = cell.CellStyle.DataFormat;
                                                            //对时间格式（2015.12.5、2015/12/5、2015-12-5等）的处理
                                                            if (format == 14 || format == 31 || format == 57 || format == 58)
                                                                dataRow[j] = cell.DateCellValue;
                                                            else
                                                                dataRow[j] = cell.NumericCellValue;
                                                            break;
                                                        case CellType.String:
                                                            dataRow[j] = cell.StringCellValue;
                                                            break;
                                                    }
                                                }
                                                dtTable.Rows.Add(dataRow);
                                            }
                                        }
                                    }
                                }
                                RemoveEmpty(dtTable);
                                // Sheet names are the keys, so the result has one entry per sheet
                                // in workbook order.
                                dic.Add(sheet.SheetName, dtTable);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse error in any sheet logs at error level and discards the sheets
                        // already read by returning null.
                        LogHelper.Error("读取表格出错：" + filePath, ex);
                        return null;
                    }
                    finally
                    {
                        stream.Close();
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                // Errors outside the parsing block, such as a missing file, are logged at info
                // level only, and the still-empty dictionary is returned.
                LogHelper.Info("加载表格出错：" + filePath, ex);
            }
            return dic;
        }

        /// <summary>
        /// 得到Excel文件产生的Table
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <returns></returns>
        public static Dictionary<string, DataTable> GetExcelTable(string filename)
        {
            // Stays empty when ToDataTable returns null because the path has no extension.
            // Exceptions from ToDataTable are not caught and reach the caller.
            Dictionary<string, DataTable> dic_Out = new Dictionary<string, DataTable>();
            DataSet dataSet = ToDataTable(filename);
            if (dataSet != null)
            {
                foreach (DataTable table in dataSet.Tables)
                {
                    // OleDb names a plain sheet "Sheet1$", which becomes "Sheet1". Quoted names
                    // such as "'My Sheet$'" keep their quotes here, unlike in GetMultipleTable.
                    table.TableName = table.TableName.Replace("$", "");
                    // If two table names become equal after stripping "$", Add throws a
                    // duplicate-key exception.
                    dic_Out.Add(table.TableName, table);
                }
            }
            return dic_Out;
        }

        /// <summary>
        /// 以excel的方式输出Excel
        /// </summary>
        /// <param name="dic_OutTable"></param>
        /// <param name="exportPath"></param>
        public static void OutputExcel(Dictionary<string, DataTable> dic_OutTable, string exportPath)
        {
            try
            {
                // A null or empty path writes nothing and raises no error.
                if (!String.IsNullOrEmpty(exportPath))

                {
                    IWorkbook workbook;
                    // The extension is lower-cased, so ".XLSX" is accepted. Any other extension
                    // returns silently without creating a file.
                    string fileExt = Path.GetExtension(exportPath).ToLower();
                    if (fileExt == ".xlsx")
                    {
                        workbook = new XSSFWorkbook();
                    }
                    else if (fileExt == ".xls")
                    {
                        workbook = new HSSFWorkbook();
                    }
                    else
                    {
                        return;
                    }
                    foreach (var item in dic_OutTable)
                    {
                        // Entries with a null table are skipped and get no sheet.
                        if (item.Value != null)
                        {
                            // The writer works on a copy, so the caller's table is left unchanged.
                            DataTable dt = item.Value.Copy();
                            // The key becomes the sheet name; a name the workbook rejects, or a
                            // repeated name, throws and the failure reaches the caller.
                            ISheet sheet = workbook.CreateSheet(item.Key);   //CreateSheet名字是excel中的显示名字
                            //1、创建标题行单元格中的值
                            int rowCount = dt.Rows.Count;//总行数
                            int cellCount = dt.Columns.Count;//列数
                                                             //3、设置标题行单元格中的值
                            ICellStyle style1 = SetTitleStyle(workbook);
                            IRow row = sheet.CreateRow(0);
                            for (int j = 0; j < cellCount; j++)//列数
                            {
                                ICell cell = row.CreateCell(j);
                                cell.SetCellValue(dt.Columns[j].ColumnName);
                                cell.CellStyle = style1;
                            }
                            ICellStyle style2 = SetCellStyle(workbook);
                            //2、创建内容行单元格中的值
                            for (int i = 0; i < rowCount; i++)//行数
                            {
                                IRow rowX = sheet.CreateRow(i + 1);
                                for (int j = 0; j < cellCount; j++)//列数
                                {
                                    ICell cell = rowX.CreateCell(j);
                                    // Values are written as text through ToString, so DBNull and
                                    // empty values become empty cells.
                                    string str = dt.Rows[i][j].ToString();
                                    if (string.IsNullOrEmpty(str))
                                    {
                                        str = "";
                                    }
                                    cell.SetCellValue(str);
                                    cell.CellStyle = style2;
                                }
                            }
                        }
                    }

                    try
                    {
                        // The file is opened without truncating it and cut to the new length only
                        // after the workbook is written. Serialising into memory first means the file
                        // receives the whole workbook in one write, and a failed serialisation leaves
                        // it as it was.
                        using (FileStream fs = new FileStream(exportPath, FileMode.OpenOrCreate))
                        {
                            try
                            {
                                using (MemoryStream memoryStream = new MemoryStream())
                                {
                                    try
                                    {
                                        workbook.Write(memoryStream);
                                        byte[] content = memoryStream.ToArray();
                                        fs.Write(content, 0, content.Length);
                                        fs.SetLength(content.Length);
                                        // The reference is dropped once the bytes are in the file;
                                        // nothing below uses it again.
                                        workbook = null;
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                    finally
                                    {
                                        memoryStream.Close();
                                        memoryStream.Dispose();
                                    }

                                }

                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                            finally
                            {
                                fs.Flush();
                                fs.Close();
                            }
                        }

                    }
                    catch
                    {
                        // Exceptions from saving are rethrown unchanged.
                        throw;
                    }
                }
            }
            catch
            {
                // Any failure, an invalid sheet name or a file that cannot be written, is passed
                // on to the caller.
                throw;
            }
        }

        /// <summary>
        /// 去除空数据行
        /// </summary>
        /// <param name="dt"></param>
        public static void RemoveEmpty(DataTable dt)
        {
            // Rows to remove are collected first and removed afterwards, because removing rows
            // while indexing through them would skip the row after each one removed.
            List<DataRow> dtRemove = new List<DataRow>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                bool isCanRemove = true;
                // A row is empty only when every value, after ToString and Trim, is empty; DBNull
                // counts as empty. A table with no columns has all its rows removed.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    if (!string.IsNullOrEmpty(dt.Rows[i][j].ToString().Trim()))
                    {
                        isCanRemove = false;
                    }
                }
                if (isCanRemove)
                {
                    dtRemove.Add(dt.Rows[i]);
                }
            }
            for (int i = 0; i < dtRemove.Count; i++)
            {
                // Remove takes each row object, so the collected references stay valid even though
                // indexes shift as rows are removed.
                dt.Rows.Remove(dtRemove[i]);
            }
        }

        /// <summary> 
        /// 打开本地文件并弹出的方法 
        /// </summary> 
        public static string SelectFilePath()
        {
            // An empty string is returned when the dialog is cancelled or closed.
            string filePath_out = "";


            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                // 设置文件类型 
                Filter = "Excel Files | *.xlsx; *.xls",
                // 设置默认文件路径  
                InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                // 设置是否可以选择多个文件 
                Multiselect = false
            };

            // ShowDialog on this dialog returns a nullable bool, so the comparison with true
            // treats both false and null as no selection.
            if (openFileDialog.ShowDialog() == true)
            {
                filePath_out = openFileDialog.FileName;
            }
            return filePath_out;
        }

        /// <summary>
        /// Reads every sheet through OleDb into a DataSet, one table per sheet, named as OleDb
        /// reports it (for example "Sheet1$"). Returns null only when the path has no extension.
        /// Any error ends reading and is passed on to the caller.
        /// </summary>
        public static DataSet ToDataTable(string filePath)
        {

            string connectionStr;
            // The extension is compared case-sensitively: only exactly ".xls" uses the Jet
            // provider, and every other extension, ".XLS" and ".xlsx" included, goes to the ACE
            // provider.
            string fileType = System.IO.Path.GetExtension(filePath);
            if (string.IsNullOrEmpty(fileType)) return null;

            // HDR=YES makes the first sheet row the column names, and IMEX=1 asks the driver to
            // read columns that mix types as text.
            if (fileType == ".xls")
                connectionStr = @"Provider=Microsoft.Jet.OleDb.4.0;Data Source=" + filePath + @";;Extended Properties=""Excel 8.0;HDR=YES;IMEX=1""";
            else
                connectionStr = @"Provider=Microsoft.ACE.OleDb.12.0;Data Source=" + filePath + @";Extended Properties='Excel 8.0;HDR=YES;IMEX=1';";
            // The sheet name is bracketed because OleDb sheet names end in "$" and may contain
            // spaces.
            string strExcel = "Select * FROM [{0}]";
            OleDbConnection myConn = null;
            OleDbDataAdapter myCommand = null;


            DataTable schemaTable = null;
            DataSet ds = new DataSet();
            try
            {
                myConn = new OleDbConnection(connectionStr);
                myConn.Open();
                string tableName = "";
                // The restriction array selects only entries of type "TABLE", which covers sheets
                // and named ranges.
                schemaTable = myConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                myCommand = new OleDbDataAdapter();
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    tableName = (string)schemaTable.Rows[i]["TABLE_NAME"];
                    // An entry is skipped when it contains "$" but, after removing quotes, does
                    // not end with it. Entries without any "$" are still read.
                    if (tableName.Contains("$") && !tableName.Replace("'", "").EndsWith("$"))//如果不加这个判断的话，如果存在打印区域，则会出现数据异常
                    {
                        continue;
                        //存在打印区域的表名为： 'sheetName$a22:AA100'
                        //不存在打印区域的表名为: sheetName$
                    }
                    myCommand.SelectCommand = new OleDbCommand(string.Format(strExcel, tableName), myConn);
                    DataSet ds_Old = new DataSet();
                    // Each sheet fills a scratch DataSet under its OleDb name, and a copy of that
                    // table is added to the result; the copy's table name is the OleDb name, such
                    // as "Sheet1$".
                    myCommand.Fill(ds_Old, tableName);
                    ds.Tables.Add(ds_Old.Tables[0].Copy());
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // If Open failed, the connection was never opened, so this block is skipped.
                if (myConn != null && myConn.State == ConnectionState.Open)
                {
                    myConn.Close();
                    myCommand?.Dispose();
                    myConn.Dispose();
                }
            }
            return ds;
        }

        #region "设置表样式"
        /// <summary>
        /// 普通的样式
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        private static ICellStyle SetCellStyle(IWorkbook workbook)
        {
            // A new font and style are added to the workbook on each call. This plain style
            // differs from the title style only in not being bold.
            ICellStyle style = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();
            font.FontName = "微软雅黑";
            font.FontHeightInPoints = 11;
            style.SetFont(font);
            style.WrapText = true;//自动换行
            style.Alignment = HorizontalAlignment.CenterSelection;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            return style;
        }

        /// <summary>
        /// 标题样式
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        private static ICellStyle SetTitleStyle(IWorkbook workbook)
        {
            // Same settings as SetCellStyle, with a bold font for the header row.
            ICellStyle style = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();
            font.FontName = "微软雅黑";
            font.FontHeightInPoints = 11;
            font.IsBold = true;
            style.SetFont(font);
            style.WrapText = true;
            style.Alignment = HorizontalAlignment.CenterSelection;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            return style;
        }
        #endregion

        /// <summary>
        /// 读取多个Sheet
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="isExistColumnName">是否在最上边存在列名</param>
        /// <returns></returns>
        public static Dictionary<string, DataTable> GetMultipleTable(DataSet dataSet, bool isExistColumnName = false)
        {
            // Tables are changed in place: their column names, first row and table names are
            // altered inside the caller's DataSet.
            Dictionary<string, DataTable> dic_Out = new Dictionary<string, DataTable>();
            foreach (DataTable table in dataSet.Tables)
            {
                //如果第一行存在列名，则将第一行作为列名
                if (isExistColumnName && table.Rows.Count > 0)
                {
                    // This is for data read without header names. Row 0's non-empty values become
                    // column names, and an empty value keeps the existing name.
                    var firstRow = table.Rows[0];
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        if (!string.IsNullOrEmpty(firstRow.ItemArray[j].ToString()))
                        {
                            // Renaming a column to a name another column already has throws a
                            // duplicate-name exception.
                            table.Columns[j].ColumnName = firstRow.ItemArray[j].ToString();
                        }

                    }
                    //去除第一行
                    table.Rows.RemoveAt(0);
                }
                // Both "$" and quotes are stripped, so "'My Sheet$'" becomes "My Sheet".
                table.TableName = table.TableName.Replace("$", "");
                table.TableName = table.TableName.Replace("'", "");
                // When two tables reduce to the same name, only the first is kept and the later
                // ones are dropped silently.
                if (!dic_Out.ContainsKey(table.TableName))
                {
                    dic_Out.Add(table.TableName, table);
                }
            }
            return dic_Out;
        }

        /// <summary>
        /// 读取单个Sheel
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        public static DataTable GetSingleTable(DataSet dataSet)
        {
            // Returns the first table, renamed as in GetMultipleTable, or null when the DataSet is
            // null or holds no tables.
            if (dataSet != null)
            {
                foreach (DataTable table in dataSet.Tables)
                {
                    table.TableName = table.TableName.Replace("$", "");
                    table.TableName = table.TableName.Replace("'", "");
                    return table;
                }
            }
            return null;
        }
    }
}
