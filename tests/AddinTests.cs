/*
 * Tests that drive the export-ISO add-in through AddinHost. Each window test runs on AddinHost's
 * single UI thread: it opens the add-in's window, fills controls found by their designer names,
 * clicks buttons, and then checks list texts, grid rows, files written under a per-test temp
 * folder and the recorded message box texts. PrepareSheets is the shared setup for the sheet
 * tests: it lists the pipes of /ZONE-WATER with prefix FA- and start number 5, so the expected
 * drawing numbers run from 5 upward. The last tests call helper classes directly, without a
 * window. The tests share the frames folder, the settings file beside the add-in and the FA0101
 * state files, so they rely on the assembly attribute in AddinHost that turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Aveva.Pdms.Database;
using Aveva.Pdms.Shared;
using RenvaZa;
using RenvaZa.Json;
using RenvoZo.ThermalMachinery.ExportISO.DataStru;
using RenvoZo.ThermalMachinery.ExportISO.Utilities;
using RenvoZo.ThermalMachinery.ExportISO.View;
using SqlServerStandIn;
using Xunit;

namespace Tests
{
    public class AddinTests
    {
        private readonly string share;
        private readonly string output;

        /// <summary>
        /// A first run for project FA0101: no saved state, the frame in frames\ beside the add-in,
        /// an ISO option file on the template share, no staff database.
        /// </summary>
        public AddinTests()
        {
            Config.SolutionName = "GALLALORSystem";
            // xUnit builds a new instance for each test, so this constructor runs before every
            // test, and deleting both state files makes each one start with no saved window state
            // or sub-items.
            File.Delete(Path.Combine(Config.MyJson_Path, "FA0101.json"));
            File.Delete(Path.Combine(Config.MyJson_Path, "FA0101_SubItems.json"));
            string frames = Path.Combine(AddinHost.Bin, "frames");
            Directory.CreateDirectory(frames);
            // The copy overwrites any earlier one, and the name frame_a2.dxf is the one the tests
            // later expect in framedxf_cb and in the saved job.
            File.Copy(ConverterTests.Frame, Path.Combine(frames, "frame_a2.dxf"), true);
            // A fresh GUID-named root keeps the share and output folders of different tests apart.
            string root = Path.Combine(Path.GetTempPath(), "addin-" + Guid.NewGuid().ToString("N"));
            share = Path.Combine(root, "share");
            output = Path.Combine(root, "out");
            // The std folder under pipe_iso is where the test of FindIsoTemp expects templates to
            // be found; other.mac, written directly in pipe_iso, is not among its results.
            Directory.CreateDirectory(Path.Combine(share, "FA0101", "pipe_iso", "std"));
            File.WriteAllText(Path.Combine(share, "FA0101", "pipe_iso", "std", "iso_a2.mac"), "ISODRAFT option file");
            Directory.CreateDirectory(output);
            // Port 1 with a one-second timeout makes any staff lookup fail quickly; only the
            // sign-off test points this setting at a running server.
            AddinHost.Configure("Server=127.0.0.1,1;Database=x;User ID=u;Password=p;Connect Timeout=1", share);
        }

        /// <summary>
        /// Returns the item texts in display order, so assertions can check the order as well as
        /// the contents.
        /// </summary>
        private static List<string> Items(ListView list) => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();

        /// <summary>
        /// The tab-2 fields are the combo boxes inside the Panels of the single FlowLayoutPanel in
        /// groupBox2, keyed by their Tag. Single throws unless there is exactly one flow panel, and
        /// ToDictionary throws if two tags are the same.
        /// </summary>
        private static Dictionary<string, ComboBox> Tab2Fields(IsoDxfWithFrameForm form) =>
            AddinHost.Get<GroupBox>(form, "groupBox2").Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Panel>()
                .SelectMany(p => p.Controls.OfType<ComboBox>()).ToDictionary(c => (string)c.Tag);

        /// <summary>
        /// Setting SelectedIndex switches tabs; the tests switch away and back to check what tab 2
        /// shows when it appears again.
        /// </summary>
        private static void Tab(IsoDxfWithFrameForm form, int index) => AddinHost.Get<TabControl>(form, "tabControl1").SelectedIndex = index;

        /// <summary>Sets the output folder and fonts, lists the pipes of /ZONE-WATER and sets prefix and start number on tab 2.</summary>
        private void PrepareSheets(IsoDxfWithFrameForm form)
        {
            AddinHost.Get<TextBox>(form, "txtOutput").Text = output;
            // Both font boxes get the frame file's path, an existing file, rather than a real
            // font.
            AddinHost.Get<TextBox>(form, "txtfont").Text = ConverterTests.Frame;
            AddinHost.Get<TextBox>(form, "txtbigfont").Text = ConverterTests.Frame;
            // The current element decides what add_bt collects.
            CurrentElement.Element = DbElement.GetElement("/ZONE-WATER");
            AddinHost.Click(form, "add_bt");
            Tab(form, 1);
            // Tab2Fields is called again for each field, so each lookup reads the controls that
            // are shown now.
            Tab2Fields(form)["图号前缀"].Text = "FA-";
            Tab2Fields(form)["起始序号"].Text = "5";
            Tab(form, 0);
        }

        /// <summary>
        /// Single throws unless exactly one LHP(...) folder exists under output, so any test that
        /// calls this fails if there are none or several.
        /// </summary>
        private string LhpFolder() => Directory.GetDirectories(output, "LHP(*)").Single();

        [Fact]
        public void AddCollectsBranchesBelowTheCurrentElementOnce()
        {
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                CurrentElement.Element = DbElement.GetElement("/ZONE-WATER");
                // The expected list holds three branches and no duplicates, even though add_bt is
                // clicked twice.
                AddinHost.Get<ComboBox>(form, "cbselecttype").SelectedIndex = 1;
                AddinHost.Click(form, "add_bt");
                AddinHost.Click(form, "add_bt");
                Assert.Equal(new[] { "/P-101/B1", "/P-101/B2", "/P-102/B1" }, Items(AddinHost.Get<ListView>(form, "listView1")).OrderBy(n => n));
            });
        }

        [Fact]
        public void ListButtonsRemoveMoveAndClear()
        {
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                ListView list = AddinHost.Get<ListView>(form, "listView1");
                // The items are added directly, so this test does not depend on the model.
                foreach (string name in new[] { "/A", "/B", "/C" }) list.Items.Add(name);
                list.Items[2].Selected = true;
                // Trace with /C selected: up gives A C B; two more ups give C A B, since the
                // second up at the top leaves the list unchanged; down gives A C B again; sub_bt
                // removes the selected /C; clear_bt empties the list.
                AddinHost.Click(form, "up_bt");
                Assert.Equal(new[] { "/A", "/C", "/B" }, Items(list));
                AddinHost.Click(form, "up_bt");
                AddinHost.Click(form, "up_bt");
                Assert.Equal(new[] { "/C", "/A", "/B" }, Items(list));
                AddinHost.Click(form, "down_bt");
                Assert.Equal(new[] { "/A", "/C", "/B" }, Items(list));
                AddinHost.Click(form, "sub_bt");
                Assert.Equal(new[] { "/A", "/B" }, Items(list));
                AddinHost.Click(form, "clear_bt");
                Assert.Empty(list.Items);
            });
        }

        [Fact]
        public void PreprocessWritesNumberedSheetsAndFillsTheDrawingList()
        {
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                PrepareSheets(form);
                AddinHost.Click(form, "btpredeal");

                Assert.Empty(AddinHost.Messages);
                // Numbering starts at 5 and continues across pipes: P-101 gives two sheets (5, 6)
                // and P-102 one (7).
                Assert.Equal(new[] { "5_P-101_Sht_1.dxf", "6_P-101_Sht_2.dxf", "7_P-102_Sht_1.dxf" },
                    Directory.GetFiles(LhpFolder()).Select(Path.GetFileName).OrderBy(n => n));
                var rows = AddinHost.Get<DataGridView>(form, "dataGridView1").Rows.Cast<DataGridViewRow>()
                    .Select(r => r.Cells[0].Value + " " + r.Cells[1].Value);
                // A pipe drawn on several sheets is expected to be listed as name(sheet-total),
                // and a pipe with one sheet by its name alone.
                Assert.Equal(new[] { "FA-5 P-101(1-2)", "FA-6 P-101(2-2)", "FA-7 P-102" }, rows);
                // The sheet is decoded as gb2312 because the Chinese table title is expected to be
                // written in that encoding.
                Assert.Contains("材料明细表", File.ReadAllText(Path.Combine(LhpFolder(), "5_P-101_Sht_1.dxf"), Encoding.GetEncoding("gb2312")));
            });
        }

        [Fact]
        public void ExportWritesTheConverterJobIntoTheLhpFolderAndReportsTheConverterStopping()
        {
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                PrepareSheets(form);
                AddinHost.Click(form, "btopiso");
                // the job is saved by the click itself, before the converter starts
                Assert.True(File.Exists(Path.Combine(LhpFolder(), "FA0101.json")));
                // Waits up to a minute, returning as soon as the first message box has been closed
                // and recorded.
                AddinHost.Pump(60000, () => AddinHost.Messages.Count > 0);

                Assert.Equal(new[] { "输出错误：输出ISO图纸失败！" }, AddinHost.Messages);
                // The job file is read with the converter's own FormVM type, so this checks the
                // file that is handed to the converter.
                var job = CacheTools.Read<ExportISOEXE.DataStrc.FormVM>(Path.Combine(LhpFolder(), "FA0101.json"));
                Assert.Equal("frame_a2.dxf", job.M_SelectFrameFileName);
                // Field data is keyed by the frame's full path, so the path is first looked up by
                // file name.
                string framePath = job.dic_FrameFileNameToPaths["frame_a2.dxf"];
                Assert.Equal("FA-", job.M_DicFrameComboboxDatas[framePath].Single(f => f.m_LabelName == "图号前缀").m_ComboboxFrame.SelectedItem);
                Assert.Equal("P-101(2-2)", job.dic_FileNameToDrawAddInfo["6_P-101_Sht_2.dxf"].DrawName);
                Assert.Equal("FA-7", job.dic_FileNameToDrawAddInfo["7_P-102_Sht_1.dxf"].DrawNum);
                Assert.Equal(LhpFolder(), job.M_IsoDxfFilePath);
            });
            // This runs after Ui has returned. The last name in ordinal order is taken as the
            // newest log, and it is opened with FileShare.ReadWrite so it can be read even while a
            // writer still holds it open.
            string log = Directory.GetFiles(Path.Combine(Config.MyLog_Path, "ExportISOEXE")).OrderBy(f => f).Last();
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("PresentationFramework", reader.ReadToEnd());
        }

        [Fact]
        public void ExportWhosePreprocessingFailsSaysWhyAndLeavesTheExportButtonsUsable()
        {
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                PrepareSheets(form);
                // the listed pipes have no branches now, so ISODRAFT writes no sheet
                string model = Path.Combine(output, "model.txt");
                // The model is replaced after PrepareSheets has listed /P-101 and /P-102, so the
                // list still names pipes that now have no branches.
                File.WriteAllText(model, "SITE /SITE-FA0101\n  ZONE /ZONE-WATER\n    PIPE /P-101\n    PIPE /P-102\n");
                DbElement.Load(model);
                AddinHost.Click(form, "btopiso");

                // Single also checks that exactly one message box was shown.
                Assert.StartsWith("出图失败！", AddinHost.Messages.Single());
                Assert.True(AddinHost.Get<Button>(form, "btopiso").Enabled);
                Assert.True(AddinHost.Get<Button>(form, "btpdf").Enabled);
            });
        }

        [Fact]
        public void ClosingSavesTheWindowStateAndTheNextOpenRestoresIt()
        {
            // an AutoCAD install whose Fonts folder a first run takes the fonts from
            string acad = Path.Combine(output, "AutoCAD 2024");
            // The Fonts folder is left empty, so the font paths asserted below are expected to be
            // built from the registry location, not found on disk.
            Directory.CreateDirectory(Path.Combine(acad, "Fonts"));
            using (var product = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Autodesk\AutoCAD\R24.3\ACAD-7101:804"))
                product.SetValue("Location", acad);
            AddinHost.Ui(() =>
            {
                IsoDxfWithFrameForm form;
                try
                {
                    form = AddinHost.Open();
                }
                finally
                {
                    // The key is removed in finally, whether or not Open throws, so only the Open
                    // call can have read it.
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Autodesk");
                }
                Assert.Equal(Path.Combine(acad, "Fonts", "ROMANS.SHX"), AddinHost.Get<TextBox>(form, "txtfont").Text);
                Assert.Equal(Path.Combine(acad, "Fonts", "HZF.SHX"), AddinHost.Get<TextBox>(form, "txtbigfont").Text);
                Assert.Equal("iso_a2.mac", AddinHost.Get<ComboBox>(form, "isotemp_cb").Text);
                AddinHost.Get<TextBox>(form, "txtOutput").Text = output;
                AddinHost.Get<CheckBox>(form, "cbmerge").Checked = false;
                AddinHost.Get<TextBox>(form, "txtdrawcount").Text = "3";
                // Closing the form is expected to save its state to FA0101.json; the second Ui
                // call then opens a new window, which should restore that state.
                form.Close();
            });
            Assert.NotNull(CacheTools.Read<FormVM>("FA0101.json"));
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                Assert.Equal(output, AddinHost.Get<TextBox>(form, "txtOutput").Text);
                Assert.False(AddinHost.Get<CheckBox>(form, "cbmerge").Checked);
                Assert.Equal("3", AddinHost.Get<TextBox>(form, "txtdrawcount").Text);
                Assert.Equal("frame_a2.dxf", AddinHost.Get<ComboBox>(form, "framedxf_cb").Text);
            });
        }

        [Fact]
        public void SignOffListsHoldTheStaffOfTheChosenMajor()
        {
            // Port is read only after Start, and the connection string below is built from it.
            TdsServer server = new TdsServer(AddinHost.Bin, 0);
            server.Start();
            AddinHost.Configure($"Server=127.0.0.1,{server.Port};Database=TXRevitProofreadDB;User ID=u;Password=p;Connect Timeout=5;TrustServerCertificate=True;", share);
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                // The staff list is expected to fill in the background, so this waits up to ten
                // seconds for it to be non-empty before choosing a major.
                AddinHost.Pump(10000, () => AddinHost.Get<List<UserInfo>>(form, "userList").Count > 0);
                IEnumerable<string> Names(string combo) => AddinHost.Get<ComboBox>(form, combo).Items.Cast<string>();

                // The assertions follow directly after SelectedItem is set, so choosing a major is
                // expected to refill the sign-off lists at once.
                AddinHost.Get<ComboBox>(form, "cbzy").SelectedItem = "电气";
                Assert.Equal(new[] { "孙工" }, Names("cbsd"));
                Assert.Equal(new[] { "钱工", "孙工" }, Names("cbxs"));

                AddinHost.Get<ComboBox>(form, "cbzy").SelectedItem = "机务";
                Assert.Equal(new[] { "赵工" }, Names("cbsd"));
                Assert.Equal(new[] { "王工", "赵工" }, Names("cbsh"));
                Assert.Equal(new[] { "李工", "王工" }, Names("cbjh"));
                Assert.Equal(new[] { "张工", "李工", "王工", "赵工" }, Names("cbsj"));
            });
            server.Stop();
        }

        [Fact]
        public void Tab2FieldsComeFromTheFrameAndKeepTheirValuesAndVisibilityPerFrame()
        {
            // frame_b.dxf is a copy of the same frame, so any difference between the two frames
            // can come only from values kept per frame; the file is deleted at the end of the
            // test.
            File.Copy(ConverterTests.Frame, Path.Combine(AddinHost.Bin, "frames", "frame_b.dxf"), true);
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                ComboBox frames = AddinHost.Get<ComboBox>(form, "framedxf_cb");
                frames.SelectedItem = "frame_a2.dxf";
                Tab(form, 1);
                var fields = Tab2Fields(form);
                // These are the frame's attribute tags shown in the test below minus 图名 and 图号,
                // with 图号前缀 and 起始序号 ahead of them.
                Assert.Equal(new[] { "图号前缀", "起始序号", "设计", "项目名中文", "版本" }, fields.Keys);
                // The starting value is the one the frame's 设计 attribute holds.
                Assert.Equal("张工", fields["设计"].Text);
                fields["设计"].Text = "李工";
                Panel version = (Panel)fields["版本"].Parent;
                // The panel's only button hides that field.
                AddinHost.Click(version.Controls.OfType<Button>().Single());
                Assert.False(version.Visible);

                Tab(form, 0);
                Tab(form, 1);
                // Leaving tab 2 and coming back is expected to keep both the edited text and the
                // hidden panel.
                Assert.Equal("李工", Tab2Fields(form)["设计"].Text);
                Assert.False(version.Visible);
                AddinHost.Click(form, "allShowButton");
                Assert.True(version.Visible);

                Tab(form, 0);
                frames.SelectedItem = "frame_b.dxf";
                Tab(form, 1);
                // The other frame shows the frame's own value, and switching back to frame_a2.dxf
                // brings back the edit made for it.
                Assert.Equal("张工", Tab2Fields(form)["设计"].Text);
                Tab(form, 0);
                frames.SelectedItem = "frame_a2.dxf";
                Tab(form, 1);
                Assert.Equal("李工", Tab2Fields(form)["设计"].Text);
            });
            File.Delete(Path.Combine(AddinHost.Bin, "frames", "frame_b.dxf"));
        }

        [Fact]
        public void SubItemDialogSavesTheSubItemsAndTheChineseNameFillsEnglishNameAndPrefix()
        {
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                // The handler is registered before the click because the dialog is modal: the
                // click does not return until it closes, and AddinHost's timer runs the handler
                // inside the modal loop.
                AddinHost.WhenOpen<ProjectSubItemDefinition>(dialog =>
                {
                    DataGridView grid = AddinHost.Get<DataGridView>(dialog, "dataGridView1");
                    grid.Rows.Add("汽机房", "Turbine House", "FA0101-J01-");
                    grid.Rows.Add("锅炉房", "Boiler House", "FA0101-J02-");
                    AddinHost.Click(dialog, "btok");
                });
                AddinHost.Click(form, "subitem_bt");

                // The two rows are expected to be saved to FA0101_SubItems.json, and the first row
                // fills the form at once.
                Assert.Equal(2, CacheTools.Read<ProjectSubItemData>("FA0101_SubItems.json").Rows.Count);
                Assert.Equal("汽机房", AddinHost.Get<ComboBox>(form, "cbzwzx").Text);
                Assert.Equal("FA0101-J01-", AddinHost.Get<TextBox>(form, "tbthqz").Text);
                // Choosing the second row is expected to fill the English name and the prefix from
                // that row.
                AddinHost.Get<ComboBox>(form, "cbzwzx").SelectedIndex = 1;
                Assert.Equal("Boiler House", AddinHost.Get<TextBox>(form, "tbywzx").Text);
                Assert.Equal("FA0101-J02-", AddinHost.Get<TextBox>(form, "tbthqz").Text);
            });
        }

        [Fact]
        public void DrawingListExportsAsQuotedCsv()
        {
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                PrepareSheets(form);
                AddinHost.Click(form, "btpredeal");
                // The added row holds quotes, to check how the CSV escapes them.
                AddinHost.Get<DataGridView>(form, "dataGridView1").Rows.Add("FA-8", "say \"hi\"");
                // No file name is given, so the dialog's suggested name and folder are accepted,
                // which is why the CSV is looked for in the LHP folder.
                AddinHost.AnswerFileDialog();
                AddinHost.Click(AddinHost.Get<ContextMenuStrip>(form, "tsmiExportExcel"));

                string csv = Directory.GetFiles(LhpFolder(), "*.csv").Single();
                // Every field is quoted and inner quotes are doubled: say "hi" becomes "say
                // ""hi""".
                Assert.Equal(new[] { "\"图号\",\"图名\"", "\"FA-5\",\"P-101(1-2)\"", "\"FA-6\",\"P-101(2-2)\"", "\"FA-7\",\"P-102\"", "\"FA-8\",\"say \"\"hi\"\"\"" },
                    File.ReadAllLines(csv, Encoding.UTF8));
            });
        }

        [Fact]
        public void ChoosingATemplateCopiesItToTheTemplateFolderWhileFrameAndFontStayWhereTheyLie()
        {
            string template = Path.Combine(output, "site_a1.mac");
            File.WriteAllText(template, "ISODRAFT option file");
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                // Each file dialog is modal, so an answer is registered just before each of the
                // three clicks.
                AddinHost.AnswerFileDialog(template);
                AddinHost.Click(form, "btisotemp");
                Assert.Equal("site_a1.mac", AddinHost.Get<ComboBox>(form, "isotemp_cb").Text);
                // The chosen template is expected to be copied into the project's template folder
                // as well as being selected.
                Assert.True(File.Exists(Path.Combine(new FindIsoTemp("FA0101").IsoTempPath, "site_a1.mac")));

                AddinHost.AnswerFileDialog(ConverterTests.Frame);
                AddinHost.Click(form, "btdxfframe");
                Assert.Equal("frame_a2.dxf", AddinHost.Get<ComboBox>(form, "framedxf_cb").Text);
                // The frame is used from the path where it lies, with no copy.
                Assert.Equal(ConverterTests.Frame, form.dic_FrameFileNameToPaths["frame_a2.dxf"]);

                string font = Path.Combine(output, "romans.shx");
                File.WriteAllText(font, "");
                AddinHost.AnswerFileDialog(font);
                AddinHost.Click(form, "btfont");
                Assert.Equal(font, AddinHost.Get<TextBox>(form, "txtfont").Text);
            });
        }

        [Fact]
        public void CheckListIsChangeComparesItemsInOrderAndTheSettings()
        {
            // CheckListIsChange is tested without a window; only a ListView's items are needed.
            ListView list = new ListView();
            list.Items.Add("/A");
            list.Items.Add("/B");
            CheckListIsChange check = new CheckListIsChange();
            // Before any SaveData, any list counts as changed. After saving, the same items with
            // the same option, prefix and start number count as unchanged, while a change to the
            // start number or the option counts as changed.
            Assert.True(check.JudgeIsChanged(list.Items, "opt", "FA-", 1));
            check.SaveData(list.Items, "opt", "FA-", 1);
            Assert.False(check.JudgeIsChanged(list.Items, "opt", "FA-", 1));
            Assert.True(check.JudgeIsChanged(list.Items, "opt", "FA-", 2));
            Assert.True(check.JudgeIsChanged(list.Items, "opt2", "FA-", 1));
            list.Items[0].Remove();
            list.Items.Add("/A");
            // Removing /A and adding it again leaves B, A: the same items in a different order,
            // which counts as changed. A null list counts as changed too.
            Assert.True(check.JudgeIsChanged(list.Items, "opt", "FA-", 1));
            Assert.True(check.IsListItemChanged(null));
        }

        [Fact]
        public void FindIsoTempTakesTheProjectCodeAndCopiesTheTemplates()
        {
            Directory.CreateDirectory(Path.Combine(share, "FA0101", "z_iso", "std"));
            File.WriteAllText(Path.Combine(share, "FA0101", "pipe_iso", "other.mac"), "");
            // A title without a project code is expected to give the fallback ProjectName; from
            // "PDMS X_FA0101_FA9" the expected code is FA0101, not FA9.
            FindIsoTemp none = new FindIsoTemp("PDMS Design");
            Assert.Equal("ProjectName", none.ProjectName);
            FindIsoTemp find = new FindIsoTemp("PDMS X_FA0101_FA9");
            Assert.Equal("FA0101", find.ProjectName);

            Dictionary<string, string> templates = find.FindIsoTemplate();
            // The empty z_iso\std folder and other.mac outside std add nothing, so only iso_a2.mac
            // is listed; its path is expected to point to a copy inside IsoTempPath.
            Assert.Equal(new[] { "iso_a2.mac" }, templates.Keys);
            Assert.True(File.Exists(templates["iso_a2.mac"]));
            Assert.StartsWith(find.IsoTempPath, templates["iso_a2.mac"]);

            string own = Path.Combine(output, "own.mac");
            File.WriteAllText(own, "");
            // An entry whose file does not exist (gone.mac) is expected to be dropped, and own.mac
            // to be copied into IsoTempPath and merged with the templates found on the share.
            var merged = find.ModifyIsoFileSaveDic(new Dictionary<string, string> { { "own.mac", own }, { "gone.mac", own + ".gone" } });
            Assert.Equal(new[] { "iso_a2.mac", "own.mac" }, merged.Keys.OrderBy(k => k));
            Assert.Equal(Path.Combine(find.IsoTempPath, "own.mac"), merged["own.mac"]);
            Assert.True(File.Exists(merged["own.mac"]));
        }

        [Fact]
        public void ReadFrameAttriListsInsertTagsFirstThenDocumentDefinitions()
        {
            ReadFrameAttri reader = new ReadFrameAttri(ConverterTests.Frame);
            Dictionary<string, string> tags = reader.Read();
            // The keys are expected in file order: tags of attributes on inserts first, then the
            // document's attribute definitions, each paired with its value.
            Assert.Equal(new[] { "图名", "图号", "设计", "项目名中文", "版本" }, tags.Keys);
            Assert.Equal(new[] { "管道轴测图", "FA0101-J0604-1", "张工", "垃圾发电项目", "A" }, tags.Values);
            Assert.Equal(netDxf.Entities.TextAlignment.BaselineLeft, reader.ModelSpace.Entities.OfType<netDxf.Entities.Text>().Single().Alignment);
            // A missing file is expected to make the constructor throw, not Read.
            Assert.ThrowsAny<Exception>(() => new ReadFrameAttri(ConverterTests.Frame + ".missing"));
        }
    }
}
