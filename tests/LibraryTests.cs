/*
 * Tests the shared helper libraries one feature each: JSON caching, daily logs, Excel read and
 * write through NPOI, SQLite tables including an encrypted file, HTTP verbs against a local
 * listener, mail checks, string encryption, image compression, view-model caching, glossary-based
 * translation, validators and converters, the tracking connection and a single-instance mutex.
 * Several tests touch shared locations, such as Config.MyJson_Path, the log folder under
 * application data and a settings file in AddinHost.Bin, so they use unique names or known-stale
 * files to stay independent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriviNor.Exceptions;
using PriviNor.ModelCache;
using PriviNor.SQLite.Service;
using PriviNor.String;
using PriviNor.Translate;
using PriviNor.Utilities;
using RenvaZa;
using RenvaZa.Email;
using RenvaZa.Excel;
using RenvaZa.HTTP;
using RenvaZa.IMG;
using RenvaZa.Json;
using RenvaZa.Log;
using RenvaZa.SQLite;
using RenvaZa.StringEncry;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Gives each caller a fresh, uniquely named folder under the system temp path.
        /// </summary>
        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private class Sample
        {
            public string Name { get; set; }
            public List<int> Values { get; set; }
        }

        [Fact]
        public void CacheToolsUsesTheJsonFolderForBareNamesAndReadsMissingFilesAsNull()
        {
            string name = "cache-" + Guid.NewGuid().ToString("N") + ".json";
            // A bare file name is stored under Config.MyJson_Path and read back from there by name
            // alone.
            Assert.True(CacheTools.Save(new Sample { Name = "管道", Values = new List<int> { 1, 2 } }, name));
            Assert.True(File.Exists(Path.Combine(Config.MyJson_Path, name)));
            Assert.Equal(new[] { 1, 2 }, CacheTools.Read<Sample>(name).Values);

            string dir = TempDir();
            // The third argument chooses the folder; reading then needs the full path.
            Assert.True(CacheTools.Save(new Sample { Name = "b" }, "job.json", dir));
            Assert.Equal("b", CacheTools.Read<Sample>(Path.Combine(dir, "job.json")).Name);
            // A missing file reads as null and does not throw.
            Assert.Null(CacheTools.Read<Sample>("missing-" + name));
        }

        [Fact]
        public void LogHelperWritesThePerProjectDailyLogAndRemovesLogsOlderThanSevenDays()
        {
            string project = "Tests";
            // Logs live in application data under the solution name, then Log, then the project,
            // with one yyyy-MM-dd.log file per day.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Config.SolutionName, "Log", project);
            Directory.CreateDirectory(dir);
            // Files 8 and 9 days old (one with a "-2" index suffix) should be removed; the
            // 6-day-old one kept, which places the cutoff at seven days.
            string old = Path.Combine(dir, DateTime.Now.AddDays(-8).ToString("yyyy-MM-dd") + ".log");
            string oldIndexed = Path.Combine(dir, DateTime.Now.AddDays(-9).ToString("yyyy-MM-dd") + "-2.log");
            string recent = Path.Combine(dir, DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd") + ".log");
            foreach (string f in new[] { old, oldIndexed, recent }) File.WriteAllText(f, "x");

            LogHelper.Initialize(project);
            LogHelper.Info("日志测试");

            Assert.False(File.Exists(old));
            Assert.False(File.Exists(oldIndexed));
            Assert.True(File.Exists(recent));
            string today = Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            // Opened with FileShare.ReadWrite so the read works while the logger may still hold
            // today's file open.
            using (var reader = new StreamReader(new FileStream(today, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("日志测试", reader.ReadToEnd());
        }

        [Theory]
        [InlineData("book.xlsx")]
        [InlineData("book.xls")]
        public void ExcelRoundTripKeepsHeadersAndRowsAndRemoveEmptyDropsBlankRows(string fileName)
        {
            DataTable table = new DataTable();
            table.Columns.Add("图号");
            table.Columns.Add("图名");
            table.Rows.Add("FA-1", "P-101(1-2)");
            // A row of only a space and an empty string must be removed by RemoveEmpty, so
            // whitespace counts as empty.
            table.Rows.Add(" ", "");
            table.Rows.Add("FA-2", "P-102");
            string path = Path.Combine(TempDir(), fileName);

            Assert.True(ExcelHelper.DataTableToExcel(table, path));
            DataTable read = ExcelHelper.ExcelToDataTable(path, true);
            ExcelHelper.RemoveEmpty(read);

            Assert.Equal(new[] { "图号", "图名" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "FA-1", "FA-2" }, read.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        /// <summary>
        /// Writes an .xlsx with NPOI and lets the caller fill the single sheet.
        /// </summary>
        private static string Workbook(string path, Action<NPOI.SS.UserModel.ISheet> fill)
        {
            NPOI.XSSF.UserModel.XSSFWorkbook book = new NPOI.XSSF.UserModel.XSSFWorkbook();
            fill(book.CreateSheet("Sheet1"));
            using (FileStream fs = File.Create(path)) book.Write(fs);
            return path;
        }

        [Fact]
        public void ExcelReadersGiveEverySheetColumnItsTableColumnWhenTheHeaderStartsLateOrHasAGap()
        {
            // Headers start in column B and skip column D (index 3), so both readers must map
            // sheet columns to table columns without losing alignment.
            string path = Workbook(Path.Combine(TempDir(), "gap.xlsx"), sheet =>
            {
                var header = sheet.CreateRow(0);
                header.CreateCell(1).SetCellValue("图号");
                header.CreateCell(2).SetCellValue("图名");
                header.CreateCell(4).SetCellValue("备注");
                var row = sheet.CreateRow(1);
                for (int c = 1; c <= 4; c++) row.CreateCell(c).SetCellValue("v" + c);
            });

            foreach (DataTable read in new[] { ExcelHelper.ExcelToDataTable(path, true), ExcelHelper.ExcelToDicDataTable(path, true)["Sheet1"] })
            {
                // The header gap becomes "column4", numbered from 1, and each value stays under
                // its own header.
                Assert.Equal(new[] { "图号", "图名", "column4", "备注" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(new object[] { "v1", "v2", "v3", "v4" }, read.Rows[0].ItemArray);
            }
        }

        [Fact]
        public void ExcelFailuresReachTheCaller()
        {
            string dir = TempDir();
            string unwritable = Path.Combine(dir, "missing-folder", "book.xlsx");
            DataTable table = new DataTable();
            table.Columns.Add("图号");
            table.Rows.Add("FA-1");
            // A missing parent folder makes DataTableToExcel return false, while OutputExcel lets
            // the exception through.
            Assert.False(ExcelHelper.DataTableToExcel(table, unwritable));
            Assert.ThrowsAny<Exception>(() => ExcelHelper.OutputExcel(new Dictionary<string, DataTable> { ["图纸"] = table }, unwritable));

            // a numeric header cell cannot be read as a column name
            string numeric = Workbook(Path.Combine(dir, "numeric.xlsx"), sheet =>
            {
                sheet.CreateRow(0).CreateCell(0).SetCellValue(2024);
                sheet.CreateRow(1).CreateCell(0).SetCellValue("FA-1");
            });
            // With a numeric header cell the reader returns null and does not throw.
            Assert.Null(ExcelHelper.ExcelToDataTable(numeric, true));
        }

        private static DataTable People()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(long));
            table.Rows.Add("张三", 30L);
            table.Rows.Add("李四", 41L);
            return table;
        }

        [Fact]
        public async Task SqliteSavesAndReadsTablesPlainAndAsync()
        {
            string db = Path.Combine(TempDir(), "data.db");
            SQLiteHelper.CreateDB(db);
            SQLiteHelper.SaveDBTable(People(), "people", db);

            Assert.True(SQLiteHelper.HasTable("people", db));
            Assert.Equal("李四", SQLiteHelper.ReadDBTable("people", db).Rows[1]["Name"].ToString());
            DataTable async = await SQLiteHelper.ReadDBTableAsync("people", db);
            Assert.Equal(2, async.Rows.Count);
        }

        [Fact]
        public void SqliteKeepsTablesWithoutRowsAndLongBlobsAndDropsEveryTable()
        {
            string db = Path.Combine(TempDir(), "data.db");
            SQLiteHelper.CreateDB(db);
            // Clone copies only the schema, so this table has columns and no rows.
            DataTable empty = People().Clone();
            SQLiteHelper.SaveDBTable(empty, "empty", db);
            // Batch save takes (table, name) pairs. A table with no rows must still be created.
            SQLiteHelper.SaveDBTable(new List<KeyValuePair<DataTable, string>> { new KeyValuePair<DataTable, string>(People(), "people"), new KeyValuePair<DataTable, string>(empty, "none") }, db);
            Assert.True(SQLiteHelper.HasTable("empty", db));
            Assert.True(SQLiteHelper.HasTable("none", db));
            Assert.Equal(2, SQLiteHelper.ReadDBTable("people", db).Rows.Count);

            // 3000 bytes cycling through 0 to 255, written straight through ADO.NET to get a blob
            // column.
            byte[] blob = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            using (var connection = new System.Data.SQLite.SQLiteConnection("data source = " + db))
            {
                connection.Open();
                var command = new System.Data.SQLite.SQLiteCommand("CREATE TABLE blobs (data BLOB); INSERT INTO blobs VALUES (@data);", connection);
                command.Parameters.AddWithValue("@data", blob);
                command.ExecuteNonQuery();
            }
            // Column index 0 is passed as a blob column, so its value comes back as a Base64
            // string of the exact bytes.
            Assert.Equal(blob, Convert.FromBase64String(SQLiteHelper.ReadDBTable("blobs", db, new HashSet<int> { 0 }).Rows[0][0].ToString()));

            SQLiteHelper.DropDbTables(db);
            Assert.Empty(SQLiteHelper.ReadALLDBTable(db));
        }

        [Fact]
        public void SqliteEncryptedFileIsUnreadableAsIsAndReadsBackDecrypted()
        {
            string encrypted = Path.Combine(TempDir(), "data.enc");
            Assert.True(SQLiteHelper.SaveEncryptedDBTable(People(), "people", encrypted));
            // A plain SQLite file starts with the 15 bytes "SQLite format 3"; the encrypted file
            // must not.
            Assert.False(File.ReadAllBytes(encrypted).Take(15).SequenceEqual(System.Text.Encoding.ASCII.GetBytes("SQLite format 3")));

            DataTable read = SQLiteHelper.ReadDecryptAndLoadSQLiteToDataTable("people", encrypted);
            Assert.Equal(new[] { "张三", "李四" }, read.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()));
        }

        [Fact]
        public void HttpHelperSendsEachMethodWithItsBody()
        {
            // Binding to port 0 lets the system pick a free port, which is then freed for
            // HttpListener to use.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task server = Task.Run(() =>
            {
                // Serves exactly four requests, one for each call below, and answers each with
                // "METHOD:body".
                for (int i = 0; i < 4; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] answer = System.Text.Encoding.UTF8.GetBytes(context.Request.HttpMethod + ":" + body);
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            });
            string url = $"http://127.0.0.1:{port}/api";
            Assert.Equal("GET:", HttpHelper.HttpGet(url));
            Assert.Equal("POST:{\"a\":1}", HttpHelper.HttpPostJson(url, "{\"a\":1}"));
            Assert.Equal("PUT:{\"b\":2}", HttpHelper.HttpPutJson(url, "{\"b\":2}"));
            Assert.Equal("DELETE:", HttpHelper.HttpDelete(url));
            // Bounded wait so a request that never arrives cannot hang the test.
            server.Wait(5000);
            listener.Stop();
        }

        [Fact]
        public void SendEmailRefusesAMailWithNoKnownTypeAndCheckFileSizeHonoursTheLimit()
        {
            string file = Path.Combine(TempDir(), "a.txt");
            // 2 MiB file: a 3 MB limit passes and a 1 MB limit fails; a missing file fails with
            // the default limit.
            File.WriteAllBytes(file, new byte[2 * 1024 * 1024]);
            Assert.True(SendEmailClass.CheckFileSize(file, 3));
            Assert.False(SendEmailClass.CheckFileSize(file, 1));
            Assert.False(SendEmailClass.CheckFileSize(file + ".missing"));

            // 99 is not a named EmailType value, so SendEmail is expected to return false before
            // sending.
            EmailFormMemory mail = new EmailFormMemory { emailType = (EmailType)99, from = "a@b.c", to = "d@e.f", subject = "s", body = "b" };
            Assert.False(SendEmailClass.SendEmail(mail, false));
        }

        [Fact]
        public void StringEncryptorRoundTripsAndImageCompressorGivesJpeg()
        {
            string cipher = StringEncryptorHelper.Encrypt("密码 p@ss");
            Assert.NotEqual("密码 p@ss", cipher);
            Assert.Equal("密码 p@ss", StringEncryptorHelper.Decrypt(cipher));

            string png = Path.Combine(TempDir(), "a.png");
            using (Bitmap bitmap = new Bitmap(64, 48))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.SteelBlue);
                bitmap.Save(png, ImageFormat.Png);
            }
            byte[] jpeg = Convert.FromBase64String(ImageCompressor.CompressImageToBase64(png));
            // JPEG data begins with the FF D8 start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
        }

        private enum Mode { Single, Merge }

        /// <summary>
        /// Only properties marked with CacheProperty take part. CacheKey depends on Key, so the
        /// saving and loading instances must share it.
        /// </summary>
        private class CachedVm : ICacheable
        {
            public string CacheKey => "vm-" + Key;
            public string Key;
            [CacheProperty] public Mode Mode { get; set; }
            [CacheProperty] public int Count { get; set; }
            [CacheProperty] public List<string> Names { get; set; }
            public string NotCached { get; set; }
        }

        [Fact]
        public void ViewModelCacheManagerRestoresEnumsAndTypedValuesOfMarkedPropertiesOnly()
        {
            string key = Guid.NewGuid().ToString("N");
            ViewModelCacheManager.Save(new CachedVm { Key = key, Mode = Mode.Merge, Count = 7, Names = new List<string> { "a" }, NotCached = "x" });
            CachedVm loaded = new CachedVm { Key = key };
            ViewModelCacheManager.Load(loaded);
            Assert.Equal(Mode.Merge, loaded.Mode);
            Assert.Equal(7, loaded.Count);
            Assert.Equal(new[] { "a" }, loaded.Names);
            // NotCached is not marked, so a fresh instance keeps it null after Load.
            Assert.Null(loaded.NotCached);
        }

        /// <summary>The caller's LLM client: records the prompt and answers in chat-completions form.</summary>
        private class RecordingClient : ILlmApiClient
        {
            public string AuthKey { get; set; }
            public string BaseUrl { get; set; }
            public List<string> Prompts { get; } = new List<string>();

            public Task<string> SendMessageAsync(string model, string prompt)
            {
                Prompts.Add(prompt);
                // Reply padded with spaces; the service is expected to trim it to "Pump Room".
                return Task.FromResult("{\"choices\":[{\"message\":{\"content\":\"  Pump Room \"}}]}");
            }
        }

        [Fact]
        public async Task TranslationServiceSendsOnlyTheGlossaryTermsTheNameContains()
        {
            RecordingClient client = new RecordingClient();
            TranslationService service = new TranslationService(new QwenTranslator(client),
                new Dictionary<string, string> { { "泵房", "Pump Room" }, { "锅炉", "Boiler" } });
            service.SetApiKey("k");

            Assert.Equal("Pump Room", await service.TranslateAsync("泵房"));
            // Blank input returns "" without calling the client, which is why three calls yield
            // two prompts.
            Assert.Equal("", await service.TranslateAsync("  "));
            await service.TranslateAsync("控制室");

            Assert.Equal("k", client.AuthKey);
            Assert.Equal(2, client.Prompts.Count);
            // The first prompt lists only the glossary entries found in the name: "泵房" is there
            // and "锅炉" is not.
            Assert.Contains("- 泵房 -> Pump Room", client.Prompts[0]);
            Assert.DoesNotContain("锅炉", client.Prompts[0]);
            // A name with no glossary term gets a prompt without that marked section.
            Assert.DoesNotContain("【强制要求】", client.Prompts[1]);
        }

        [Fact]
        public void ValidatorsCheckersAndConvertersFollowTheirRules()
        {
            Assert.True(NumberValidator.IsAnyNumber("-.5"));
            // "-.5" is accepted but a trailing dot such as "5." is not; "3" is not a strict
            // decimal because it has no fractional part.
            Assert.False(NumberValidator.IsAnyNumber("5."));
            Assert.True(NumberValidator.IsPureInteger("-12"));
            Assert.False(NumberValidator.IsStrictDecimal("3"));
            Assert.True(ChineseStringChecker.ContainsChinese("DN100 法兰"));
            Assert.True(ChineseStringChecker.IsNonChinese("DN100"));
            // 3.048 gives 10, a division by 0.3048.
            Assert.Equal(10, 3.048.To_meter_inch());
            // 0.125 rounds to 0.12, not 0.13, so a tie goes to the even digit.
            Assert.Equal(0.12, 0.125.RoundOff(2));

            CustomException error = new CustomException(42, "坏了", new IOException("io"));
            Assert.Equal(42, error.ErrorCode);
            Assert.IsType<IOException>(error.InnerException);
        }

        [Fact]
        public void TrackingReadsItsConnectionFromTheSettingsFileAndAnUnmatchedMachineIsNoValidUser()
        {
            // Writes the settings file next to the assemblies. It points at port 1 on the loopback
            // address with a 1 s timeout, so nothing answers.
            File.WriteAllText(Path.Combine(AddinHost.Bin, "PriviNor.dll.config"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><connectionStrings><add name=\"ProofreadSql\" " +
                "connectionString=\"Server=127.0.0.1,1;Database=TrackingDB;User ID=u;Password=p;Connect Timeout=1\" /></connectionStrings></configuration>");
            using (var context = new PriviNor.SQLite.Data.RevitTrackingDbContext())
                Assert.Contains("127.0.0.1,1", context.Database.Connection.ConnectionString);

            CurrentUser.Initialize();
            // Initialize finishes in the background; the test spins up to 60 s until Id has a
            // value.
            Assert.True(SpinWait.SpinUntil(() => CurrentUser.Id.HasValue, 60000));
            // -1 marks a machine with no matching user, and such a user is not valid.
            Assert.Equal(-1, CurrentUser.Id);
            Assert.False(CurrentUser.IsValid);
        }

        [Fact]
        public void SingleInstanceHelperRefusesASecondHolderUntilReleasedAndHostInfoIsRead()
        {
            // Unique mutex name so parallel or repeated runs do not collide.
            string name = "lib-test-" + Guid.NewGuid().ToString("N");
            SingleInstanceHelper first = new SingleInstanceHelper();
            Assert.True(first.EnsureSingleInstance(name));
            bool second = true;
            // The second attempt runs on another thread, since a mutex is re-entrant for the
            // thread that already owns it.
            Thread other = new Thread(() => second = new SingleInstanceHelper().EnsureSingleInstance(name));
            other.Start();
            other.Join();
            Assert.False(second);
            // Released on the owning thread, which is the only thread allowed to release it.
            first.ReleaseMutex();

            Assert.Equal(Dns.GetHostName(), RealMacAddressHelper.GetRealNetworkInfo().HostName);
        }
    }
}
