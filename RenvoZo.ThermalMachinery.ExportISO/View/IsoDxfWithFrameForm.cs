/*
 * Turns PDMS pipes or branches picked into a list into numbered ISO DXF sheets, then passes them
 * with title-block data to an external converter that produces framed DXF or PDF output. Init
 * restores saved state first, and MainForm_Load then starts a staff query whose result filters the
 * person combos by major. Preprocessing details each element with ISODRAFT into the temp folder
 * and moves its sheets into a timestamped LHP folder, building the drawing numbers and names on
 * the way. Export then saves a JSON next to those sheets and waits on a worker thread for
 * ExportISOEXE.exe. The tab 2 fields are rebuilt from the chosen frame's attributes and kept per
 * frame path; their prefix and start number drive the numbering.
 */
using Aveva.ApplicationFramework.Presentation;
using Aveva.Pdms.Database;
using Aveva.Pdms.Shared;
using CommandLine = Aveva.Pdms.Utilities.CommandLine;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using RenvaZa.Json;
using RenvaZa.Log;
using RenvoZo.ThermalMachinery.ExportISO.DataStru;
using RenvoZo.ThermalMachinery.ExportISO.Utilities;

namespace RenvoZo.ThermalMachinery.ExportISO.View
{
    /// <summary>
    /// Single-instance tool window. Tab 1 turns the listed pipes and branches into pure ISO DXF
    /// sheets in a timestamped output folder and numbers them. Tab 2 edits the title-block
    /// attributes read from the chosen frame DXF. Export then writes the state to JSON and hands it
    /// to ExportISOEXE.exe.
    /// </summary>
    public class IsoDxfWithFrameForm: Form
    {
        /// <summary>
        /// Holds the one window per process. OnFormClosed clears it so the next GetInstance builds
        /// a fresh form.
        /// </summary>
        private static IsoDxfWithFrameForm _instance;
        /// <summary>
        /// Records the list, option file, prefix and start number of the last preprocessing run, so
        /// Export and the preprocess button can skip regenerating identical sheets.
        /// </summary>
        private CheckListIsChange checkListIsChange
        {  get; set; }
        /// <summary>
        /// Keyed by file name only, so two templates with the same name in different folders share
        /// one entry and the later one wins. Templates added through the browse button point at
        /// their copies under IsoTempPath. isotemp_cb lists a snapshot of the keys, which is why
        /// every change reassigns its DataSource.
        /// </summary>
        public Dictionary<string, string> dic_IsoFileNameToPaths { get; set; } = new Dictionary<string, string>(); // ISO模板文件名到路径映射
        /// <summary>
        /// Values are the frame files at the place the user picked them. SetAutoAttri turns the
        /// framedxf_cb text into a path through this dictionary, and Export checks that the path
        /// still exists before converting. Picking a file with the same name from another folder
        /// replaces the earlier path.
        /// </summary>
        public Dictionary<string, string> dic_FrameFileNameToPaths { get; set; } = new Dictionary<string, string>(); // 图框文件名到路径映射
        /// <summary>
        /// _tempBasePath is written by GeneratePureIsoDxf and read by MoveDxfToOutDir, so the two
        /// must run back to back for each element.
        /// </summary>
        string _isoTempPath;
        /// <summary>
        /// Refreshed from txtOutput.Text at the start of Export and btpredeal_Click, so a path
        /// typed into the box wins over one picked with the folder browser. ExecutePreDeal creates
        /// its LHP subfolder under this folder.
        /// </summary>
        string _outputFolder;
        /// <summary>
        /// Used only when no saved JSON exists. Init then writes it into txtOutput and creates the
        /// folder if needed.
        /// </summary>
        string _outputDefaultFolder = @"D:\ISO_Plot";
        private string _tempBasePath;
        FrameAttris frameAttris { get; set; }
        /// <summary>
        /// Read once when the form is built. bgWorker_DoWork opens its own connection with it on
        /// the pool thread.
        /// </summary>
        string connectionString = AddinConfig.StaffConnectionString;
        /// <summary>
        /// Filled on the UI thread when the staff query completes, and never cleared.
        /// ResetNameCombobox filters it by major, and SaveJsonData stores it as M_LstUserInfos.
        /// </summary>
        List<UserInfo> userList = new List<UserInfo>();
        /// <summary>
        /// Keyed by the renamed sheet file name; the value holds that sheet's drawing number and
        /// name. ExecutePreDeal rebuilds it, and SaveJsonData passes it to the converter.
        /// </summary>
        private Dictionary<string, DrawAddInfo> dic_FileNameToDrawAddInfo = new Dictionary<string, DrawAddInfo>();
        /// <summary>
        /// Comes from FindIsoTemp and names three files: the window cache
        /// "&lt;ProjectName&gt;.json", the subitem cache "&lt;ProjectName&gt;_SubItems.json", and
        /// the JSON that Export writes into the LHP folder for the converter.
        /// </summary>
        private string ProjectName { get; set; }
        /// <summary>
        /// Folder that btnSelectISOTemplate_Click copies chosen templates into, overwriting any
        /// file of the same name already there.
        /// </summary>
        private string IsoTempPath { get; set; }
        /// <summary>
        /// Rows that pair a Chinese subitem name with its English name and drawing prefix. It is
        /// null when no subitem cache was read; InitUnionZWZX and SetUnionZWZX then clear the
        /// subitem boxes instead of filling them.
        /// </summary>
        private ProjectSubItemData SubItemData {  get; set; }
        /// <summary>
        /// The LHP folder of the last preprocessing run that completed, and null in a new window.
        /// Export writes the converter JSON into it and opens it in the shell after success. The
        /// CSV save dialog also starts there when the folder exists.
        /// </summary>
        private string IsoDxfFilePath
        {get; set;}
        /// <summary>
        /// Used only for the staff query, which MainForm_Load starts once per window.
        /// </summary>
        BackgroundWorker bgWorker;
        /// <summary>
        /// Lets SwitchTab tell that a switch to tab 0 came from tab 1. That is the only case in
        /// which the tab 2 values are written back into their ComboboxFrames.
        /// </summary>
        private int _previousTabIndex = 0;
        /// <summary>
        /// Maps each dynamically built tab 2 combo to its backing ComboboxFrame. Every rebuild
        /// clears it, so it only ever refers to combos currently on screen.
        /// </summary>
        private Dictionary<ComboBox, ComboboxFrame> comboToFrameMap = new Dictionary<ComboBox, ComboboxFrame>();
        /// <summary>
        /// Every field panel that CreateAutoComboControls placed on tab 2. allShowButton walks it
        /// to show hidden fields again, and each rebuild disposes these panels and empties the
        /// list.
        /// </summary>
        private List<Panel> hideableGroups = new List<Panel>();
        /// <summary>
        /// Fields listed here get no hide button, because GetDrawNameAndNumber reads both of them
        /// for every export.
        /// </summary>
        readonly HashSet<string > DontHideControlStr = new HashSet<string>() { "图号前缀" ,"起始序号"};
        /// <summary>
        /// Keyed by the frame DXF's full path, not its file name. Values typed for one frame file
        /// are therefore kept separately from another frame with the same name in a different
        /// folder.
        /// </summary>
        private Dictionary<string, List<FrameComboboxData>> M_DicFrameComboboxDatas = new Dictionary<string, List<FrameComboboxData>>();//存储该图框文件以前的数据
        // 不需要动态生成 ComboBox 的属性
        HashSet<string> UnnecessaryAttrs = new HashSet<string> { "图名", "图号", "序号", "总数" };
        /// <summary>
        /// Keys must equal the designer Name of the tab 1 combos, because SaveComboStatesFromTab1
        /// looks setters up by control Name. A null ComboboxFrame makes the setter a no-op rather
        /// than an error.
        /// </summary>
        private readonly Dictionary<string, Action<FrameAttris, string>> comboSetters = new()
        {
            ["cbzy"] = (f, v) => { if (f.CB_Major == null) return; f.CB_Major.SelectedItem = v; f.CB_Major.AutoAddIfNotExist(true, true); },
            ["cbxs"] = (f, v) => { if (f.CB_ProjectLeader == null) return; f.CB_ProjectLeader.SelectedItem = v; f.CB_ProjectLeader.AutoAddIfNotExist(true, true); },
            ["cbsd"] = (f, v) => { if (f.CB_Approver == null) return; f.CB_Approver.SelectedItem = v; f.CB_Approver.AutoAddIfNotExist(true, true); },
            ["cbzcs"] = (f, v) => { if (f.CB_RegisteredEngineer == null) return; f.CB_RegisteredEngineer.SelectedItem = v; f.CB_RegisteredEngineer.AutoAddIfNotExist(true, true); },
            ["cbsh"] = (f, v) => { if (f.CB_Reviewer == null) return; f.CB_Reviewer.SelectedItem = v; f.CB_Reviewer.AutoAddIfNotExist(true, true); },
            ["cbjh"] = (f, v) => { if (f.CB_Checker == null) return; f.CB_Checker.SelectedItem = v; f.CB_Checker.AutoAddIfNotExist(true, true); },
            ["cbjd"] = (f, v) => { if (f.CB_Phase == null) return; f.CB_Phase.SelectedItem = v; f.CB_Phase.AutoAddIfNotExist(true, true); },
            ["cbsj"] = (f, v) => { if (f.CB_Designer == null) return; f.CB_Designer.SelectedItem = v; f.CB_Designer.AutoAddIfNotExist(true, true); },
            ["cbzt"] = (f, v) => { if (f.CB_Drafter == null) return; f.CB_Drafter.SelectedItem = v; f.CB_Drafter.AutoAddIfNotExist(true, true); },
            ["cbzwzx"] = (f, v) => { if (f.CB_SubItemCN == null) return; f.CB_SubItemCN.SelectedItem = v; f.CB_SubItemCN.AutoAddIfNotExist(true, true); },
        };
        /// <summary>
        /// Same Name-keyed lookup as comboSetters, for the tab 1 text boxes; these write plain
        /// strings into FrameAttris.
        /// </summary>
        private readonly Dictionary<string, Action<FrameAttris, string>> textSetters = new()
        {
            ["tbywzx"] = (f, v) => f.TB_SubItemEN = v,
            ["tbbl"] = (f, v) => f.TB_Scale = v,    
            ["tbrq"] = (f, v) => f.TB_Date = v,
            ["tbbb"] = (f, v) => f.TB_Version = v,
            ["tbzwxm"] = (f, v) => f.TB_ProjectNameCN = v,
            ["tbywxm"] = (f, v) => f.TB_ProjectNameEN = v,
            ["tbthqz"] = (f, v) => f.TB_DrawingNoPrefix = v,
            ["tbqsxh"] = (f, v) => f.TB_StartingSerialNo = v,
        };
        /// <summary>
        /// InitializeComponent must run first, since everything after it touches controls. The
        /// worker handlers are attached before Init so the Load event can start the staff query.
        /// Init runs before Load, while IsLoading is still true, so the restore steps show no
        /// message boxes.
        /// </summary>
        public IsoDxfWithFrameForm(string windowTitle)
        {
            InitializeComponent();
            // Each window gets a new checker, so change detection never carries over between
            // windows. IsoDxfFilePath also starts null, so Export always preprocesses at least
            // once in every window.
            checkListIsChange = new CheckListIsChange();
            // 1. 初始化ListView
            listView1.Columns.Add("Pipe/Branch", 380);
            // 2. 初始化ComboBox（PIPE/BRAN）
            cbselecttype.Items.Add("PIPE");
            cbselecttype.Items.Add("BRAN");
            // Configured and wired once per form; MainForm_Load is the only place that starts it.
            bgWorker = new BackgroundWorker();
            bgWorker.WorkerReportsProgress = false;
            bgWorker.WorkerSupportsCancellation = false;
            bgWorker.DoWork += bgWorker_DoWork;
            bgWorker.ProgressChanged += bgWorker_ProgressChanged;
            bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
            // windowTitle is only passed on to FindIsoTemp, which supplies the project name and
            // template folder that the rest of Init depends on.
            Init(windowTitle);
        }
        /// <summary>
        /// Reuses the live window unless it is null or disposed, and un-minimises it. Show is never
        /// called here; a newly created instance still has to be shown by the caller.
        /// </summary>
        public static IsoDxfWithFrameForm GetInstance(string windowTitle)
        {
            // 如果实例为空或已被关闭，则新建
            if (_instance == null || _instance.IsDisposed)
            {
                // The constructor runs Init synchronously. Reading the cache, and on a first run
                // searching for frame, template and font files, all happen inside this call.
                _instance = new IsoDxfWithFrameForm(windowTitle);
            }
            else if (_instance.WindowState == FormWindowState.Minimized)
            {
                // 如果已存在但最小化，则恢复
                _instance.WindowState = FormWindowState.Normal;
            }

            // 前置显示
            _instance.Activate();
            _instance.BringToFront();

            return _instance;
        }
        /// <summary>
        /// Clearing the static reference lets a closed window be garbage collected, and makes
        /// GetInstance construct a new one next time.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // 窗口关闭后，允许下次重新创建
            _instance = null;
            base.OnFormClosed(e);
        }
        /// <summary>
        /// True from the start of Init until the end of MainForm_Load. SetAutoAttri and
        /// RadioButton_CheckedChanged check it, so restoring controls at startup raises no message
        /// boxes.
        /// </summary>
        bool IsLoading;
        /// <summary>
        /// Restores the window from "&lt;ProjectName&gt;.json" when that file exists, otherwise
        /// applies defaults. In both cases frameAttris ends up non-null before the UI visuals are
        /// set.
        /// </summary>
        private void Init(string windowTitle)
        {
            // Set before anything else, so every handler raised while controls are being filled
            // knows that restoring is still in progress.
            IsLoading = true;            
            FindIsoTemp findIsoTemp = new FindIsoTemp(windowTitle);
            this.ProjectName = findIsoTemp.ProjectName;
            this.IsoTempPath = findIsoTemp.IsoTempPath;
            // Read from its own cache file, separate from the form state. A null result leaves the
            // subitem combo and its two dependent boxes empty at the end of Init.
            this.SubItemData = CacheTools.Read<ProjectSubItemData>(ProjectName + "_SubItems.json");
            // A null result means CacheTools returned nothing usable, and the else branch below
            // builds the first-run setup instead.
            FormVM formVM = CacheTools.Read<FormVM>(ProjectName + ".json");
            if (formVM != null)
            {
                LogHelper.Info($"已读取到{ProjectName}.json文件！");
                // 1. 恢复基础属性
                frameAttris = formVM.M_FrameAttris;
                if (frameAttris != null)
                {
                    //2.恢复动态Frame控件
                    InitGroupbox();
                }
                else
                {
                    LogHelper.Info("frameAttris内容为null！");
                }
                // Must be assigned before SetAutoAttri below, because CreateAutoComboControls
                // reuses these saved ComboboxFrames for the stored frame path. Without them the
                // saved tab 2 values would be replaced by the frame's own defaults.
                M_DicFrameComboboxDatas = formVM.M_DicFrameComboboxDatas;
                if (M_DicFrameComboboxDatas != null)
                {
                    if (!formVM.M_IsSelectDefaultAttri)
                    {
                        // SaveJsonData always stores M_IsSelectDefaultAttri as false, so any file
                        // it wrote takes this path. The saved frame dictionary is passed directly
                        // because the field is only assigned a few lines below.
                        SetAutoAttri(formVM.M_SelectFrameFileName, formVM.dic_FrameFileNameToPaths);
                    }

                }
                else
                {
                    // A fresh dictionary keeps later ContainsKey and indexer calls on this field
                    // from failing on null.
                    M_DicFrameComboboxDatas = new Dictionary<string, List<FrameComboboxData>>();
                    LogHelper.Info("M_DicFrameComboboxDatas内容为null！");
                }
                // Restored without an existence check. Directory.CreateDirectory in ExecutePreDeal
                // creates every missing parent, so a deleted output folder is recreated on the
                // next preprocessing run.
                txtOutput.Text = formVM.M_OutputPath;
                // When the saved frame or ISO file is missing from its dictionary, only the name
                // is selected and the tooltip asks the user to choose again.
                dic_FrameFileNameToPaths = formVM.dic_FrameFileNameToPaths;
                // The DataSource is assigned before any selection, because SelectedItem can only
                // pick a name that is already in the list.
                framedxf_cb.DataSource = dic_FrameFileNameToPaths.Keys.ToList();
                if (dic_FrameFileNameToPaths != null && dic_FrameFileNameToPaths.Count > 0)
                {
                    if (dic_FrameFileNameToPaths.ContainsKey(formVM.M_SelectFrameFileName))
                    {
                        SetControlSelectItem(framedxf_cb, formVM.M_SelectFrameFileName, dic_FrameFileNameToPaths[formVM.M_SelectFrameFileName]);
                    }
                    else//该文件路径已经删除了或者重命名了，那么就只设置当前名称
                    {
                        SetControlSelectItem(framedxf_cb, formVM.M_SelectFrameFileName, null);
                    }
                }
                // Unlike the frame dictionary, the saved template dictionary passes through
                // findIsoTemp before it is bound, so isotemp_cb lists whatever that call returns.
                dic_IsoFileNameToPaths = findIsoTemp.ModifyIsoFileSaveDic(formVM.dic_IsoFileNameToPaths);
                isotemp_cb.DataSource = dic_IsoFileNameToPaths.Keys.ToList();
                if (dic_IsoFileNameToPaths != null && dic_IsoFileNameToPaths.Count > 0)
                {
                    if (dic_IsoFileNameToPaths.ContainsKey(formVM.M_SelectIsoFileName))
                    {
                        SetControlSelectItem(isotemp_cb, formVM.M_SelectIsoFileName, dic_IsoFileNameToPaths[formVM.M_SelectIsoFileName]);
                    }
                    else//该文件路径已经删除了或者重命名了，那么就只设置当前名称
                    {
                        SetControlSelectItem(isotemp_cb, formVM.M_SelectIsoFileName, null);
                    }
                }
                // SaveJsonData stores the TextBox text, a full path, as both the file name and the
                // path. For a TextBox only the path argument is displayed, so the path is restored
                // as is.
                SetControlSelectItem(this.txtfont, formVM.M_SelectFontFileName, formVM.M_SelectFontFilePath);
                SetControlSelectItem(this.txtbigfont, formVM.M_SelectBigFontFileName, formVM.M_SelectBigFontFilePath);

                //设置checkbox状态
                cbmerge.Checked = formVM.M_IsMerge;
                // Kept as text. It is only saved back to JSON and is not parsed anywhere in this
                // form.
                txtdrawcount.Text = formVM.M_DrawColCount;
                // Index 0 is PIPE and 1 is BRAN, the order in which the constructor added them.
                // add_bt_Click searches for whichever one is shown.
                cbselecttype.SelectedIndex = formVM.M_PBSelectIndex;
                // Setting this raises RadioButton_CheckedChanged, which does nothing while
                // IsLoading is still true.
                radioButton1.Checked = formVM.M_IsSelectDefaultAttri;
            }
            else// 1. 未读取到json文件进行初始化
            {
                txtOutput.Text = _outputDefaultFolder;
                // Only on a first run without saved JSON is the default output folder created.
                if (!Directory.Exists(_outputDefaultFolder))
                {
                    Directory.CreateDirectory(_outputDefaultFolder);
                }
                // 查找本地图框文件
                dic_FrameFileNameToPaths = findIsoTemp.FindFrameFiles();
                framedxf_cb.DataSource = dic_FrameFileNameToPaths.Keys.ToList();
                if (dic_FrameFileNameToPaths != null && dic_FrameFileNameToPaths.Count > 0)
                {
                    // A dictionary's Keys and Values enumerate in matching order, so the first
                    // name is paired with its own path.
                    SetControlSelectItem(framedxf_cb, dic_FrameFileNameToPaths.Keys.FirstOrDefault(), dic_FrameFileNameToPaths.Values.FirstOrDefault());
                }
                // 查找本地ISO模板文件
                dic_IsoFileNameToPaths = findIsoTemp.FindIsoTemplate();
                isotemp_cb.DataSource = dic_IsoFileNameToPaths.Keys.ToList();
                if (dic_IsoFileNameToPaths != null && dic_IsoFileNameToPaths.Count > 0)
                {
                    SetControlSelectItem(isotemp_cb, dic_IsoFileNameToPaths.Keys.FirstOrDefault(), dic_IsoFileNameToPaths.Values.FirstOrDefault());
                }
                //存放字体的路径
                string defaultFontFile = @"C:\Program Files\Autodesk\AutoCAD 2008\Fonts\ROMANS.SHX";
                string defaultBigFontFile = @"C:\Program Files\Autodesk\AutoCAD 2008\Fonts\HZF.SHX";
                var acadFontsFolder = GetLatestAutoCADFontsFolder();
                if (!string.IsNullOrEmpty(acadFontsFolder) && Directory.Exists(acadFontsFolder))
                {
                    // When the registry lookup returned an install folder without a Fonts
                    // subfolder, this path points into the install folder itself. The box then
                    // turns red if ROMANS.SHX is not there.
                    SetControlSelectItem(this.txtfont, defaultFontFile, Path.Combine(acadFontsFolder, "ROMANS.SHX"));
                    SetControlSelectItem(this.txtbigfont, defaultBigFontFile, Path.Combine(acadFontsFolder, "HZF.SHX"));
                }
                else
                {
                    // A null path leaves the box empty, paints it red and sets the tooltip that
                    // asks the user to choose again.
                    SetControlSelectItem(this.txtfont, defaultFontFile, null);
                    SetControlSelectItem(this.txtbigfont, defaultBigFontFile, null);
                    LogHelper.Info("未能找到AutoCAD字体路径：" + acadFontsFolder + "！");
                }

                //设置checkbox状态
                cbmerge.Checked = true;
                txtdrawcount.Text = "8";
                cbselecttype.SelectedIndex = 0;

            }
            //如果数据为null
            if (frameAttris == null)
            {
                // Seed values used when nothing was restored. The person lists are replaced by
                // ResetNameCombobox once the staff query finishes with matching users.
                LogHelper.Info("frameAttris为null的时候进行默认值赋值！");
                frameAttris = new FrameAttris();
                // A fixed list of majors. Cbzy_SelectedIndexChanged matches the chosen text
                // exactly against the Major column of the staff records.
                frameAttris.CB_Major = new ComboboxFrame { DataSource = new BindingList<string> { "机务", "暖通", "给排水", "建筑", "结构", "电气", "仪控" } };
                frameAttris.CB_ProjectLeader = new ComboboxFrame { DataSource = new BindingList<string> { "张三" } };
                frameAttris.CB_Approver = new ComboboxFrame { DataSource = new BindingList<string> { "李四" } };
                frameAttris.CB_RegisteredEngineer = new ComboboxFrame { DataSource = new BindingList<string> { "王五" } };
                frameAttris.CB_Reviewer = new ComboboxFrame { DataSource = new BindingList<string> { "赵六" } };
                frameAttris.CB_Checker = new ComboboxFrame { DataSource = new BindingList<string> { "钱七" } };
                // Phase choices are fixed and are never filtered by the staff query.
                frameAttris.CB_Phase = new ComboboxFrame { DataSource = new BindingList<string> { "方案设计", "初步设计", "施工图", "竣工图", "咨询工作", "初步可行性研究", "可行性研究" } };
                frameAttris.CB_Designer = new ComboboxFrame { DataSource = new BindingList<string> { "孙八" } };
                frameAttris.CB_Drafter = new ComboboxFrame { DataSource = new BindingList<string> { "孙八" } };
                frameAttris.TB_Scale = "1:100";
                // In a .NET custom format, "/" is replaced by the current culture's date
                // separator, so the text is not always slash-separated.
                frameAttris.TB_Date = DateTime.Now.ToString("dd/MM/yyyy");
                frameAttris.TB_Version = "0";
                frameAttris.TB_ProjectNameCN = "XXX 垃圾发电项目";
                frameAttris.TB_ProjectNameEN = "XXXXXX PROJECT";
                // Stored as text. GetDrawNameAndNumber parses it only when tab 2 has no fields for
                // the current frame path.
                frameAttris.TB_StartingSerialNo = "1";
                // Binding happens after seeding, so the designer combos show these defaults.
                InitGroupbox();
            }
            //初始化界面视觉
            groupBox1.Visible = false;
            // Tab 2 shows only the dynamically built groupBox2; the designer groupBox1 stays
            // hidden.
            if (groupBox2 != null) groupBox2.Visible = true;
            allShowButton.Visible = true;
            // The Chinese subitem list is filled first. SetUnionZWZX then derives the English
            // subitem and drawing prefix from whatever ended up selected.
            this.InitUnionZWZX();
            // SetUnionZWZX always rewrites tbywzx and tbthqz, so the English subitem that
            // InitGroupbox put into tbywzx never survives Init.
            this.SetUnionZWZX();
            this.tabControl1.Focus();
        }
        /// <summary>
        /// Returns true when the path is empty or the file is missing, false when it exists, and
        /// null for unsupported control types. Callers use GetValueOrDefault, so null counts as
        /// "present". A ComboBox only gets the file name selected. A TextBox shows the path,
        /// ignores the file name, and turns red when the file is missing. The tooltip shows the
        /// path or the reason.
        /// </summary>
        private bool? SetControlSelectItem(Control ctrl, string filename, string path)
        {
            bool isMissing = false;
            string tips = path;
            // 1. 判断路径是否存在框
            if (!string.IsNullOrEmpty(path))
            {
                // File.Exists is also false for a folder, an invalid path, or a file the process
                // cannot reach, so all of these count as missing.
                if (!File.Exists(path))
                {
                    tips = $"该文件不存在：{path}";
                    isMissing = true;
                }
            }
            else
            {
                tips = "未找到该文件，请重新选择！";
                isMissing = true;
            }
            // 2. 判断控件类型并设置值
            if (ctrl is ComboBox cb)
            {
                // For a ComboBox only the selection changes; the tooltip set below still reports
                // the path or the reason it is missing.
                cb.SelectedItem = filename;
            }
            else if (ctrl is TextBox textBox)
            {
                textBox.Text = path;
                // 如果文件存在，恢复正常颜色
                if (isMissing)
                {
                    // Red text marks a missing file until the box is set again with an existing
                    // path, which restores the normal window text colour.
                    ctrl.ForeColor = Color.Red;
                }
                else
                {
                    ctrl.ForeColor = SystemColors.WindowText;
                }
            }
            else// 更多的这里类型在这里添加
            {
                return null;// 不支持的类型，直接返回
            }
            // The tooltip is set for both supported control types, so a message left by an earlier
            // check is always replaced.
            toolTip1.SetToolTip(ctrl, tips);
            return isMissing;
        }
        #region 初始化图框下拉框
        /// <summary>
        /// Binds each designer combo to its ComboboxFrame's list object itself, not a copy. Later
        /// changes to those lists, for example from ResetNameCombobox, therefore show in the
        /// combos. frameAttris must be set before this runs.
        /// </summary>
        private void InitGroupbox()
        {
            // Each designer combo is paired with the same ComboboxFrame that comboSetters writes
            // for that combo's Name.
            SetCombobox(frameAttris.CB_Major, cbzy);
            SetCombobox(frameAttris.CB_ProjectLeader, cbxs);
            SetCombobox(frameAttris.CB_Approver, cbsd);
            SetCombobox(frameAttris.CB_RegisteredEngineer, cbzcs);
            SetCombobox(frameAttris.CB_Reviewer, cbsh);
            SetCombobox(frameAttris.CB_Checker, cbjh);
            SetCombobox(frameAttris.CB_Phase, cbjd);
            SetCombobox(frameAttris.CB_Designer, cbsj);
            SetCombobox(frameAttris.CB_Drafter, cbzt);
            SetCombobox(frameAttris.CB_SubItemCN,this.cbzwzx);
            tbywzx.Text = frameAttris.TB_SubItemEN;
            tbbl.Text = frameAttris.TB_Scale;
            tbrq.Text = frameAttris.TB_Date;
            tbbb.Text = frameAttris.TB_Version;
            tbzwxm.Text = frameAttris.TB_ProjectNameCN;
            tbywxm.Text = frameAttris.TB_ProjectNameEN;
        }
        #endregion

        #region 窗体事件
        /// <summary>
        /// Load fires after Init. Clearing IsLoading here turns on the message boxes that
        /// SetAutoAttri and the other handlers suppress during startup.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            if (!bgWorker.IsBusy)// 检查是否在运行
            {
                LogHelper.Info("开始异步执行！");
                // Starts the staff query. RunWorkerCompleted comes back on the UI thread because
                // the worker is started from Load, which runs on that thread.
                bgWorker.RunWorkerAsync();
            }
            // Cleared right after the worker starts, without waiting for it, so the staff lists
            // may arrive after the user has begun editing.
            IsLoading = false;
        }
        #region 数据库操作
        /// <summary>
        /// Runs on a pool thread and touches no controls. Failures are caught and placed in
        /// e.Result, so RunWorkerCompleted sees e.Error as null and an Exception instead of a
        /// DataTable. The cast there then yields null and only "no data" is logged.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DataTable result = new DataTable();
            try
            {
                // 1. 使用ADO.NET连接查询数据库
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    // A bad connection string or an unreachable server throws here. The catch
                    // below logs it, and the person lists keep their restored or default entries.
                    conn.Open(); // 打开连接
                    // Six columns per user: the name, four role flags and the major.
                    // RunWorkerCompleted reads them by these exact names.
                    using (SqlCommand cmd = new SqlCommand(
                    "SELECT UserName,IsDesigner,IsProofreader,IsReviewer,IsApprover,Major FROM user_info",
                        conn))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            // The connection is already open, so Fill leaves it open, and the
                            // using block closes it.
                            adapter.Fill(result); // 填充数据
                        }
                    }
                       
                }
                e.Result = result; // 将结果传递给主线程
            }
            catch (Exception ex)
            {

                e.Result = ex; // 将结果传递给主线程
                LogHelper.Error("后台线程执行，读取人员信息错误：",ex);
            }
        }
        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on the UI thread, because the worker was started from Load, so the combos can be
        /// updated here. DBNull names become null and DBNull flags become false.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender,RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null) // 检查是否有异常
            {
                LogHelper.Error("读取数据库出错",e.Error);
                return;
            }
            
            if (e.Cancelled) // 检查是否被取消
            {
                LogHelper.Info("数据库操作已被取消！");
                return;
            }
            // 情况2: 正常完成
            DataTable result = e.Result as DataTable;
            if (result != null)
            {
                // Convert.ToBoolean accepts bit columns and numbers, where 0 is false and anything
                // else is true. A text column would have to hold "True" or "False".
                foreach (DataRow dr in result.Rows)
                {
                    UserInfo userInfo = new UserInfo()
                    {
                        UserName = dr["UserName"] == DBNull.Value ? null : dr["UserName"].ToString(),
                        IsDesigner = dr["IsDesigner"] != DBNull.Value && Convert.ToBoolean(dr["IsDesigner"]),
                        IsProofreader = dr["IsProofreader"] != DBNull.Value && Convert.ToBoolean(dr["IsProofreader"]),
                        IsReviewer = dr["IsReviewer"] != DBNull.Value && Convert.ToBoolean(dr["IsReviewer"]),
                        IsApprover = dr["IsApprover"] != DBNull.Value && Convert.ToBoolean(dr["IsApprover"]),
                        Major = dr["Major"] == DBNull.Value ? null : dr["Major"].ToString(),
                    };
                    // Appends to the list without clearing it. Load, and with it this query, runs
                    // once per form instance.
                    userList.Add(userInfo);
                }
                // Re-filters the person lists for the major already held in frameAttris, so
                // restored sign-off choices use the staff for that major.
                if (this.frameAttris != null && this.frameAttris.CB_Major != null)
                {
                    // Runs once after the data arrives. When no user has the major that CB_Major
                    // currently holds, nothing changes.
                    ResetNameCombobox(frameAttris.CB_Major.SelectedItem);
                }
      
            }
            else
            {
                LogHelper.Info("未读取到任何数据！");
            }
        }
        #endregion
        #region 专业项师事件
        private void Cbzy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the trimmed Text rather than SelectedItem, so leading or trailing spaces do not
            // stop a match.
            string m = cbzy.Text.Trim();
            if(!string.IsNullOrEmpty(m))
            {
                // This can also run before the staff query finishes; userList is then empty and
                // the lists stay as they are.
                ResetNameCombobox(m);
            }
        }
        /// <summary>
        /// Matches Major exactly and case-sensitively against the database value; only the combo
        /// text is trimmed. With no matching user the current lists are left untouched. Project
        /// leader, registered engineer, designer and drafter get every user of the major. Approver,
        /// reviewer and checker are narrowed by IsApprover, IsReviewer and IsProofreader.
        /// </summary>
        private void ResetNameCombobox(string major)
        {
            LogHelper.Info("重新设置名字相关的combobox！");
            // Example: users A (major 暖通, approver) and B (major 暖通, reviewer and proofreader)
            // give leaders [A, B], approvers [A], reviewers [B] and checkers [B] for 暖通.
            var userNames = userList.Where(x => x.Major == major).ToList();
            if (userNames != null && userNames.Count > 0)
            {
                // The registered engineer, designer and drafter lists are filled from this same
                // list, so those four combos always offer the same names. A user with a null
                // UserName adds a null entry.
                var projectLeaders = userNames.Select(x => x.UserName).ToList();
                var approvers = userNames.Where(x => x.IsApprover).Select(x => x.UserName).ToList();
                var reviewers = userNames.Where(x => x.IsReviewer).Select(x => x.UserName).ToList();
                var checkers = userNames.Where(x => x.IsProofreader).Select(x => x.UserName).ToList();
                frameAttris.CB_ProjectLeader.Clear();
                frameAttris.CB_ProjectLeader.AddRange(projectLeaders);
                frameAttris.CB_Approver.Clear();
                frameAttris.CB_Approver.AddRange(approvers);
                frameAttris.CB_RegisteredEngineer.Clear();
                frameAttris.CB_RegisteredEngineer.AddRange(projectLeaders);
                frameAttris.CB_Reviewer.Clear();
                frameAttris.CB_Reviewer.AddRange(reviewers);
                frameAttris.CB_Checker.Clear();
                frameAttris.CB_Checker.AddRange(checkers);
                frameAttris.CB_Designer.Clear();
                frameAttris.CB_Designer.AddRange(projectLeaders);
                frameAttris.CB_Drafter.Clear();
                frameAttris.CB_Drafter.AddRange(projectLeaders);
            }
        }
        #endregion
        #endregion
        #region 按钮事件
        /// <summary>
        /// The template is copied into IsoTempPath, overwriting a file of the same name. The
        /// dictionary is keyed by file name, so re-adding a name replaces its path rather than
        /// adding a second entry.
        /// </summary>
        private void btnSelectISOTemplate_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Any file type can be chosen. The template is not validated here; Export only checks
            // that it exists.
            openFileDialog.Filter = "All files (*.*)|*.*";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = openFileDialog.FileName;
                string fileName = Path.GetFileName(path);
                string destPath = Path.Combine(IsoTempPath, fileName);
                // The copy happens before the dictionary is touched, so a failed copy throws out
                // of the handler and leaves the list unchanged.
                File.Copy(path, destPath, true);
                if (dic_IsoFileNameToPaths.ContainsKey(fileName))
                {
                    dic_IsoFileNameToPaths[fileName]=destPath;
                }
                else
                {
                    dic_IsoFileNameToPaths.Add(fileName, destPath);

                }
                // Keys.ToList() is a snapshot, so the DataSource has to be reassigned after every
                // dictionary change to show the new entry.
                isotemp_cb.DataSource = dic_IsoFileNameToPaths.Keys.ToList();
                // Selecting the new entry also resets the tooltip to the copied path.
                this.SetControlSelectItem(isotemp_cb, fileName, destPath);
            }

        }

        /// <summary>
        /// Unlike ISO templates, a frame DXF is referenced where it lies and is not copied.
        /// </summary>
        private void btnSelectFrame_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // 设置默认打开路径
            string defaultFrameFolder = FindIsoTemp.GetFramePath();
            if (Directory.Exists(defaultFrameFolder))
            {
                // Only set when the folder exists; otherwise the dialog opens at its own default
                // and the missing folder is logged.
                openFileDialog.InitialDirectory = defaultFrameFolder;
            }
            else
            {
                LogHelper.Info("图框默认路径未找到：" + defaultFrameFolder + "！");
            }
            // Only DXF files can be picked, because SetAutoAttri later reads the frame for its
            // attributes.
            openFileDialog.Filter = "DXF files (*.dxf)|*.dxf";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = openFileDialog.FileName;
                string fileName = Path.GetFileName(path);
                if (dic_FrameFileNameToPaths.ContainsKey(fileName))
                {
                    // A frame re-picked under the same name from another folder replaces the old
                    // path here. Its tab 2 values stay keyed by the old full path in
                    // M_DicFrameComboboxDatas, so the new path starts with fresh fields.
                    dic_FrameFileNameToPaths[fileName] = path;
                }
                else
                {
                    dic_FrameFileNameToPaths.Add(fileName, path);

                }
                framedxf_cb.DataSource = dic_FrameFileNameToPaths.Keys.ToList();
                this.SetControlSelectItem(framedxf_cb, fileName, path);
            }
        }

        private void btnSelectOutput_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                // Export reads the text box rather than this field, so the field is overwritten
                // there.
                _outputFolder = folderBrowser.SelectedPath; 
                txtOutput.Text = _outputFolder;
            }
        }

        private void btnGenerate_Click(object sender, EventArgs e)
        {
            this.Export(0);
        }
        private void btnExportPDF_Click(object sender, EventArgs e)
        {
            this.Export(1);
        }
        #region 导出与PDF输出
        /// <summary>
        /// exportMode 0 produces DXF and 1 produces PDF; it is passed unchanged as the converter's
        /// second argument. Checks run in order: output folder, list, fonts, frame, ISO template,
        /// drawing prefix. Each failure shows a message and returns before anything is generated.
        /// </summary>
        private void Export(int exportMode = 0)
        {
            try
            {
                // Whatever is in the box is used as it stands, including a typed path; only
                // emptiness is checked.
                _outputFolder = txtOutput.Text;
                LogHelper.Info("输出文件夹：" + _outputFolder + "！");
                if (string.IsNullOrEmpty(_outputFolder))
                {
                    MessageBox.Show("请先选择输出文件夹！");
                    return;
                }
                // ListView.Items is never null, so only the count decides this check.
                if (listView1.Items == null || listView1.Items != null && listView1.Items.Count==0)
                {
                    MessageBox.Show("请先添加需要预处理的 Pipe/Branch！");
                    return;
                }
                // Re-checks the font path and repaints the box red, with a tooltip, when the file
                // is gone.
                if (SetControlSelectItem(this.txtfont, this.txtfont.Text, this.txtfont.Text).GetValueOrDefault())
                {
                    MessageBox.Show("字 体文件不存在：" + this.txtfont.Text);
                    return;
                }
                // The big font is checked the same way, after the main font; the first missing
                // file stops the export.
                if (SetControlSelectItem(this.txtbigfont, this.txtbigfont.Text, this.txtbigfont.Text).GetValueOrDefault())
                {
                    MessageBox.Show("大字体文件不存在：" + this.txtbigfont.Text);
                    return;
                }
                // The frame must be selected, present in the dictionary, and exist on disk. The
                // converter receives the frame only through the saved JSON.
                if (framedxf_cb.SelectedItem != null && dic_FrameFileNameToPaths.ContainsKey(framedxf_cb.SelectedItem.ToString()))
                {
                    // The saved path can point at a file that has since been deleted or moved.
                    // This check repaints the combo's tooltip with the missing path before giving
                    // up.
                    string framedxfpath=dic_FrameFileNameToPaths[framedxf_cb.SelectedItem.ToString()];
                    if (!File.Exists(framedxfpath))
                    {
                        SetControlSelectItem(this.framedxf_cb, framedxf_cb.SelectedItem.ToString(), framedxfpath);
                        MessageBox.Show("该dxf图框文件不存在：" + framedxfpath);
                        return;
                    }
                }
                else
                {
                    // SelectedItem may be null here, so only the tooltip changes.
                    SetControlSelectItem(this.framedxf_cb, framedxf_cb.SelectedItem?.ToString(), null);
                    MessageBox.Show("图框dxf文件不存在，请先设置图框！");
                    return;
                }
                if (isotemp_cb.SelectedItem != null && dic_IsoFileNameToPaths.ContainsKey(isotemp_cb.SelectedItem.ToString()))
                {
                    // Starting values that GetDrawNameAndNumber overwrites. startNum always ends
                    // at least 1, while drawNum can come back null.
                    string drawNum = "";
                    int startNum = 1;
                    // Takes the prefix and start number from tab 2 for the current frame when
                    // available, otherwise from frameAttris. An empty prefix aborts the export.
                    GetDrawNameAndNumber(ref drawNum, ref startNum);
                    if (string.IsNullOrEmpty(drawNum))
                    {
                        MessageBox.Show("请先去【设置】里面设置图号前缀！");
                        return;
                    }
                    // The key is the displayed file name. The value is the template path handed to
                    // ISODRAFT as the option file.
                    string optionFile = dic_IsoFileNameToPaths[isotemp_cb.SelectedItem.ToString()];
                    LogHelper.Info($"ISO标准文件路径：{optionFile}！");
                    if (string.IsNullOrEmpty(optionFile) || !File.Exists(optionFile))
                    {
                        SetControlSelectItem(this.isotemp_cb, isotemp_cb.SelectedItem.ToString(), optionFile);
                        MessageBox.Show($"ISO标准文件不存在：{optionFile}，请手动选择本地文件！");
                        return;
                    }
                    bool needPreDeal = true;
                    // Preprocessing is skipped only when nothing relevant changed since the last
                    // run and that run produced an output folder.
                    if(!checkListIsChange.JudgeIsChanged(listView1.Items,optionFile,drawNum,startNum)&&!string.IsNullOrEmpty(IsoDxfFilePath)) 
                    {
                        // Skipping reuses the sheets and drawing numbers of the last run, which
                        // dic_FileNameToDrawAddInfo still holds.
                        needPreDeal = false;
                    }
                    else
                    {
                        LogHelper.Info("需要执行预处理！");
                    }
                    // Both export buttons stay disabled until the worker's RunWorkerCompleted, or
                    // the catch below when preprocessing or saving fails, re-enables them, so a
                    // second conversion cannot start on the same folder.
                    btopiso.Enabled = false;
                    btpdf.Enabled = false;
                    if(needPreDeal)
                    {
                        // 执行预处理
                        this.ExecutePreDeal(optionFile, drawNum, startNum);
                    }
                    // 保存数据
                    // The JSON is saved here on the UI thread, which owns the controls it reads. It
                    // lives in the current LHP output folder. Deleting it first means a failed save
                    // leaves no file rather than the previous run's data for the converter.
                    string jsonFileName = Path.Combine(IsoDxfFilePath, ProjectName + ".json");
                    if (File.Exists(jsonFileName))
                    {
                        File.Delete(jsonFileName);
                    }
                    // Written from the controls' current values after the delete above, so it
                    // reflects any edits made since the window cache was last saved.
                    this.SaveJsonData(ProjectName, IsoDxfFilePath);
                    // 启动后台线程
                    BackgroundWorker worker = new BackgroundWorker
                    {
                        WorkerReportsProgress = true,
                        WorkerSupportsCancellation = false
                    };
                    // Preprocessing and saving ran synchronously on the UI thread. Only waiting
                    // for the converter runs here.
                    worker.DoWork += (s, args) =>
                    {
                        // 线程里的逻辑：调用外部程序输出图纸
                        // The converter is looked up in an Executeexe folder next to the add-in
                        // assembly.
                        string exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Executeexe\\ExportISOEXE.exe");
                        var startInfo = new ProcessStartInfo();
                        startInfo.FileName = exePath;
                        // Example: a JSON at D:\ISO_Plot\LHP(...)\P1.json with exportMode 1 gives
                        // the arguments "D:\ISO_Plot\LHP(...)\P1.json" 1. The quotes keep paths
                        // with spaces intact.
                        startInfo.Arguments = string.Format("\"{0}\" {1}", jsonFileName, exportMode);
                        // CreateNoWindow only takes effect when UseShellExecute is false; together
                        // they start the converter directly, with no console window.
                        startInfo.UseShellExecute = false;
                        startInfo.CreateNoWindow = true;
                        // 启动进程并等待完成
                        using (var p = Process.Start(startInfo))
                        {
                            LogHelper.Info("启动进程并等待完成！进程名称：" + exePath + "，exe参数：" + startInfo.Arguments);
                            // This blocks only the worker thread. A non-zero exit code becomes an
                            // exception, which surfaces as args.Error in RunWorkerCompleted.
                            p.WaitForExit();
                            // 检查退出代码
                            if (p.ExitCode != 0)
                            {
                                // The exit code appears only in the log. The user sees a generic
                                // message through args.Error.
                                LogHelper.Info(string.Format("输出ISO图纸失败：{0}", p.ExitCode));
                                throw new Exception("输出ISO图纸失败！");
                            }
                        }
                    };
                    // Runs on the UI thread, so the buttons and message boxes can be touched here.
                    worker.RunWorkerCompleted += (s, args) =>
                    {
                        // Re-enabled before any branch, so the buttons work again whatever the
                        // outcome.
                        btopiso.Enabled = true;
                        btpdf.Enabled = true;
                        // 线程完成后的 UI 更新
                        if (args.Error != null)
                        {
                            LogHelper.Error("输出错误：", args.Error);
                            // Only the exception message is shown; details such as the converter's
                            // exit code are in the log.
                            MessageBox.Show("输出错误：" + args.Error.Message);
                        }
                        else
                        {
                            LogHelper.Info("输出成功！");
                            MessageBox.Show("输出成功！");
                            // Passing a folder to Process.Start opens it in the shell, since
                            // UseShellExecute defaults to true in .NET Framework.
                            Process.Start(IsoDxfFilePath);
                        }
                    };
                    // RunWorkerAsync returns at once, so the catch in Export never sees converter
                    // failures; they arrive as args.Error in the completed handler.
                    worker.RunWorkerAsync();
                }
                else
                {
                    MessageBox.Show("请先选择ISO标准模板文件！");
                }
            }
            catch (Exception ex)
            {
                // Reached when a check, preprocessing or the JSON save throws. The buttons may
                // already have been disabled above, so they are turned back on here.
                btopiso.Enabled = true;
                btpdf.Enabled = true;
                LogHelper.Error("出图失败！错误信息：",ex);
                MessageBox.Show("出图失败！错误信息：" + ex.Message);
            }
        }
        /// <summary>
        /// name is the element name from the list and type its PDMS TYPE, PIPE or BRAN; both go
        /// verbatim into the DETAIL command.
        /// </summary>
        private void GeneratePureIsoDxf(string name, string type, string optionFile)
        {
            // 生成临时dxf文件路径
            string uuid = Guid.NewGuid().ToString("N");
            // A new GUID in "N" format (32 hex digits, no hyphens) gives each element its own temp
            // base name. The sheets it produces can then be picked up by prefix without mixing
            // with earlier runs.
            string fileName = "TempIso_" + uuid;
           // GetTempPath returns the user's temp folder with a trailing separator. The base name
           // has no extension; the sheets are later found by this name followed by anything and
           // .dxf.
           _tempBasePath = Path.Combine(Path.GetTempPath(), fileName);
            LogHelper.Info($"生成纯ISO DXF时的临时路径：{_tempBasePath}！");
            // PDMS命令
            // 命令1：ISODRAFTMODE
            LogHelper.Info("命令1：ISODRAFTMODE");
            // Fixed PDMS sequence: enter ISODRAFT, load the option file, direct DXF output to the
            // temp base, detail the element, exit. Only DETAIL's error is checked, and EXIT also
            // runs before that error is thrown.
            CommandLine.Command.CreateCommand("ISODRAFTMODE").RunInPdms();
            // 命令2：$M 选项文件
            string mCommand = "$M \"" + optionFile.Replace("\\", "\\\\") + "\"";
            LogHelper.Info("命令2：" + mCommand);
            // Each backslash is doubled inside the quoted command string, e.g. C:\Temp\a becomes
            // C:\\Temp\\a.
            CommandLine.Command.CreateCommand(mCommand).RunInPdms();
            // 命令3：FILE DXF
            string dxfCommand = "FILE DXF \"" + _tempBasePath.Replace("\\", "\\\\") + "\" SINGLE";
            LogHelper.Info("命令3：" + dxfCommand);
            CommandLine.Command.CreateCommand(dxfCommand).RunInPdms();
            // 命令4：DETAIL
            string detailCommand = "DETAIL " + type + " " + name;
            LogHelper.Info("命令4：" + detailCommand);
            CommandLine.Command detailCommandObj = CommandLine.Command.CreateCommand(detailCommand);
            detailCommandObj.RunInPdms();
            if (!string.IsNullOrEmpty(detailCommandObj.Error?.MessageText()))
            {
                CommandLine.Command.CreateCommand("EXIT").RunInPdms();
                throw new Exception("DETAIL失败: " + detailCommandObj.Error.MessageText());
            }
            // 命令5：EXIT
            LogHelper.Info("命令5：EXIT");
            CommandLine.Command.CreateCommand("EXIT").RunInPdms();
            // 检查是否生成了DXF文件
            if (Directory.GetFiles(Path.GetTempPath(), fileName + "*.dxf").Length == 0)//基础文件名包含闭合腿情况
            {
                // The "TempIso_<id>*.dxf" pattern also matches extra sheets that carry suffixes
                // after the base name. Zero matches means the option file produced no DXF output.
                throw new Exception("未生成任何DXF文件！请检查选项文件是否正确配置DXF输出。");
            }

        }
        /// <summary>
        /// Moves every temp sheet of the element just detailed into lhpDir and assigns drawing
        /// numbers. num is shared across elements, so numbering continues from one pipe to the
        /// next. Example: name "/A/B", num 5, prefix "X-", two sheets → files "5_AB_Sht_1.dxf" and
        /// "6_AB_Sht_2.dxf", numbers "X-5" and "X-6", names "A/B(1-2)" and "A/B(2-2)"; num ends at
        /// 7.
        /// </summary>
        private void MoveDxfToOutDir(string lhpDir,string name, string drawNum, ref int num)
        {
            LogHelper.Info("开始移动DXF文件到输出目录！");
            // 移动临时dxf文件到输出文件夹
            string tempDir = Path.GetTempPath();
            // Only the file name part of _tempBasePath is used as the search prefix; the folder is
            // the temp path itself.
            string searchPattern = Path.GetFileName(_tempBasePath);
            var dxfFiles = Directory.GetFiles(tempDir, searchPattern + "*.dxf");
            // Sheets are ordered by their file name strings, and this order decides their sheet
            // numbers and drawing numbers.
            Array.Sort(dxfFiles); // 按数字后缀排序
            // Sheet numbers restart at 1 for every element, while num keeps counting across
            // elements.
            int shtNum = 1;
            // Counted before any file is moved, so every sheet of the element shows the same total
            // in its "(sheet-total)" suffix.
            int totalSht = dxfFiles.Length;//总的图片张数      
            foreach (var file in dxfFiles)
            {
                // 设定对应的图号和图框名称
                //格式的文件名称
                string newName = num.ToString() + "_" + name.Replace("/", "") + "_Sht_" + shtNum.ToString() + ".dxf";
                //文件移动的路径
                string fullpath = Path.Combine(lhpDir, newName);
                // File names remove every "/" from the element name, while drawing names below
                // remove only leading ones.
                File.Move(file, fullpath);
                LogHelper.Info("移动单个文件路径：" + fullpath + "！");
                //单个文件实例化图纸号
                string singleDrawNum = drawNum + num.ToString();
                // TrimStart removes every leading slash: "/A/B" becomes "A/B", and "//A" becomes
                // "A".
                string fullDrawName = name.TrimStart('/');
                string singleDrawName= fullDrawName;
                // The "(sheet-total)" suffix is added only when an element produced more than one
                // sheet.
                if (totalSht > 1)
                {
                    //单个文件实例化图纸名称
                    singleDrawName = $"{fullDrawName}({shtNum}-{totalSht})";
                }
                // On a repeated file name the first entry is kept, but the number still advances.
                if (!dic_FileNameToDrawAddInfo.ContainsKey(newName))
                {
                    DrawAddInfo d = new DrawAddInfo() { DrawNum = singleDrawNum, DrawName = singleDrawName };
                    dic_FileNameToDrawAddInfo.Add(newName, d);
                }
                num++;
                shtNum++;
            }
        }
        #endregion
        private void btfont_Click(object sender, EventArgs e)
        {
            // 获取最新的 AutoCAD 字体文件夹
            var acadFontsFolder = GetLatestAutoCADFontsFolder();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // 设置默认打开路径
            if (!string.IsNullOrEmpty(acadFontsFolder) && Directory.Exists(acadFontsFolder))
            {
                openFileDialog.InitialDirectory = acadFontsFolder;
            }
            else
            {
                LogHelper.Info("未能找到AutoCAD字体路径：" + acadFontsFolder + "！");
            }
            openFileDialog.Filter = "SHX files (*.shx)|*.shx";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = openFileDialog.FileName;
                string fileName = Path.GetFileName(path);
                // The full path goes into the box and clears the red colour when the file exists;
                // the file name argument is not shown.
                this.SetControlSelectItem(txtfont, fileName, path);
            }
        }

        private void btbigfont_Click(object sender, EventArgs e)
        {
            // 获取最新的 AutoCAD 字体文件夹
            var acadFontsFolder = GetLatestAutoCADFontsFolder();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // 设置打开路径
            if (Directory.Exists(acadFontsFolder))
            {
                openFileDialog.InitialDirectory = acadFontsFolder;
            }
            else
            {
                LogHelper.Info("未能找到AutoCAD字体路径："+ acadFontsFolder + "！");
            }
            openFileDialog.Filter = "SHX files (*.shx)|*.shx";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = openFileDialog.FileName;
                string fileName = Path.GetFileName(path);
                this.SetControlSelectItem(txtbigfont, fileName, path);
            }
        }
        #region 列表按钮事件
        // 添加按钮
        private void add_bt_Click(object sender, EventArgs e)
        {
            // 1. 获取当前元素下的管道/分支
            DbElement ce = CurrentElement.Element;
            // Collects matching names below the current PDMS element. Names already in the list
            // are skipped, so repeated adds never create duplicates.
            HashSet<string> list = FindNode(ce, cbselecttype.Text);
            // Snapshot of the current item texts. Names added below are appended to it as well.
            List<string> elements = listView1.Items.Cast<ListViewItem>().Select(x => x.Text).ToList();
            if (list.Count > 0)
            {
                // 2. 避免重复添加
                foreach (string item in list)
                {
                    if (!elements.Contains(item))
                    {
                        ListViewItem lvi = new ListViewItem(item);
                        // Appended at the end of the list, which is also the end of the numbering
                        // order.
                        listView1.Items.Add(lvi);
                        elements.Add(item);
                    }           
                }
            }
        }

        // 减按钮
        private void sub_bt_Click(object sender, EventArgs e)
        {
            // Walking backwards keeps the remaining indexes in SelectedItems valid while items are
            // removed.
            if (listView1.SelectedItems != null)
            {
                // 从后往前删，避免索引错乱
                for (int i = listView1.SelectedItems.Count - 1; i >= 0; i--)
                {
                    ListViewItem item = listView1.SelectedItems[i];
                    // ContainsKey looks items up by Name, not Text. Items created by add_bt have
                    // an empty Name, so every selected item is removed.
                    if (!listView1.Items.ContainsKey(item.Text))
                        listView1.Items.Remove(item);
                }
            }
        }

        // 清空按钮
        private void clear_bt_Click(object sender, EventArgs e)
        {
            listView1.Items.Clear();
        }

        // 上移按钮
        private void up_bt_Click(object sender, EventArgs e)
        {
            // List order is the drawing numbering order used by ExecutePreDeal, which is why items
            // can be moved. Only a single selection is moved; multi-selections are ignored.
            if (listView1.SelectedItems.Count == 0 || listView1.SelectedItems[0].Index == 0)
                return;

            if (listView1.SelectedItems.Count == 1)
            {
                var item = listView1.SelectedItems[0];
                int index = item.Index;

                listView1.BeginUpdate();
                try
                {
                    // The same ListViewItem object is removed and reinserted, so its text is kept.
                    // Begin/EndUpdate suppress repainting in between.
                    listView1.Items.RemoveAt(index);
                    listView1.Items.Insert(index - 1, item);
                    // The item is selected again after reinsertion, so repeated clicks keep moving
                    // the same item.
                    item.Selected = true;
                    item.EnsureVisible();
                }
                finally
                {
                    // EndUpdate sits in finally, so painting resumes even if the move throws.
                    listView1.EndUpdate();
                }
            }
        }

        // 下移按钮
        private void down_bt_Click(object sender, EventArgs e)
        {
            // Mirrors up_bt_Click: an empty selection or the last item is ignored.
            if (listView1.SelectedItems.Count == 0 || listView1.SelectedItems[0].Index == listView1.Items.Count - 1)
                return;

            if (listView1.SelectedItems.Count == 1)
            {
                var item = listView1.SelectedItems[0];
                int index = item.Index;

                listView1.BeginUpdate();
                try
                {
                    listView1.Items.RemoveAt(index);
                    listView1.Items.Insert(index + 1, item);
                    item.Selected = true;
                    item.EnsureVisible();
                }
                finally
                {
                    listView1.EndUpdate();
                }
            }
        }

        // 递归查找对应节点
        HashSet<string> FindNode(DbElement ce, string selecttype)
        {
            // Returns the names of the first elements, on each path down from ce, whose TYPE
            // contains selecttype after upper-casing. It does not descend into a matched element,
            // so "BRAN" collects the branches beneath a selected pipe. The HashSet removes
            // duplicate names.
            HashSet<string> list = new HashSet<string>();
            // An invalid element or an empty type yields an empty set, which add_bt_Click then
            // ignores.
            if (ce != null && ce.IsValid && !string.IsNullOrEmpty(selecttype))
            {
                string name = "";
                ce.GetValidString(DbAttributeInstance.NAME, ref name);
                var type = ce.GetString(DbAttributeInstance.TYPE);
                // Contains is case-sensitive on the upper-cased TYPE, so selecttype must be upper
                // case; the combo only offers PIPE and BRAN.
                if (type.ToUpper().Contains(selecttype))
                {
                    list.Add(name);
                }
                else
                {
                    foreach (DbElement ele in ce.Members())
                    {
                        if (ele.IsValid)
                        {
                            var elelist = FindNode(ele, selecttype);
                            foreach (string value in elelist)
                            {
                                list.Add(value);
                            }
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 获取最新 AutoCAD 的 Fonts 文件夹，通过读取中文核心注册表（同时兼容 WOW64）
        /// </summary>
        private string GetLatestAutoCADFontsFolder()
        {
            // Looks for AutoCAD installs under HKLM, first in the native key and then in
            // Wow6432Node. The first of the two that yields any install decides the result.
            // Returns its Fonts subfolder when that exists, otherwise the install folder, and null
            // when nothing is found or an exception occurs.
            try
            {
                string[] basePaths = new[]
             {
        @"SOFTWARE\Autodesk\AutoCAD",           // 32位系统
        @"SOFTWARE\Wow6432Node\Autodesk\AutoCAD" // 64位系统
      };
                foreach (var basePath in basePaths)
                {
                    using (RegistryKey baseKey = Registry.LocalMachine)
                    using (RegistryKey autodeskKey = baseKey.OpenSubKey(basePath))
                    {
                        if (autodeskKey == null)
                            continue;

                        List<AutoCadInfo> acads = new List<AutoCadInfo>();

                        foreach (string yearString in autodeskKey.GetSubKeyNames())
                        {
                            // Only release keys starting with "R" are considered, and below them
                            // only product keys starting with ACAD- or ACADLT-.
                            if (!yearString.StartsWith("R", StringComparison.OrdinalIgnoreCase))
                                continue;

                            using (RegistryKey yearKey = autodeskKey.OpenSubKey(yearString))
                            {
                                if (yearKey == null)
                                    continue;

                                foreach (string productString in yearKey.GetSubKeyNames())
                                {
                                    if (productString.StartsWith("ACAD-", StringComparison.OrdinalIgnoreCase) ||
                                        productString.StartsWith("ACADLT-", StringComparison.OrdinalIgnoreCase))
                                    {
                                        using (RegistryKey productKey = yearKey.OpenSubKey(productString))
                                        {
                                            if (productKey == null)
                                                continue;

                                            // "Location" is preferred and "AcadLocation" is the
                                            // fallback; a product with neither is skipped.
                                            object locObj = productKey.GetValue("Location");
                                            object localLocObj = productKey.GetValue("AcadLocation");

                                            string location = null;
                                            if (locObj != null)
                                            {
                                                location = locObj.ToString();
                                            }
                                            else if (localLocObj != null)
                                            {
                                                location = localLocObj.ToString();
                                            }

                                            if (string.IsNullOrEmpty(location))
                                                continue;

                                            location = location.TrimEnd('\\');

                                            int year;
                                            // Year is 2000 plus the release's major number and
                                            // serves only for ordering. "R24.1" gives 2024, and an
                                            // unparsable key gives 2000.
                                            if (int.TryParse(yearString.Substring(1).Split('.')[0], out year))
                                            {
                                                year += 2000;
                                            }
                                            else
                                            {
                                                year = 2000;
                                            }

                                            acads.Add(new AutoCadInfo
                                            {
                                                Path = location,
                                                Year = year,
                                                Product = productString
                                            });
                                        }
                                    }
                                }
                            }
                        }

                        if (acads.Count == 0)
                            continue;

                        AutoCadInfo latest = null;
                        foreach (var acad in acads)
                        {
                            // The strict ">" keeps the first install found when two share a year.
                            if (latest == null || acad.Year > latest.Year)
                            {
                                latest = acad;
                            }
                        }

                        if (latest == null)
                            continue;

                        // Example: location C:\Apps\ACAD gives C:\Apps\ACAD\Fonts when that folder
                        // exists, and otherwise C:\Apps\ACAD itself.
                        string fontsPath = Path.Combine(latest.Path, "Fonts");
                        if (Directory.Exists(fontsPath))
                        {
                            return fontsPath;
                        }

                        return latest.Path;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("GetLatestAutoCADFontsFolder()函数出错：",ex);
            }

            return null;
        }

        /// <summary>
        /// One install found in the registry. Year orders the candidates, and Path becomes the
        /// result.
        /// </summary>
        class AutoCadInfo
        {
            public string Path { get; set; }
            public int Year { get; set; }
            public string Product { get; set; }
        }

        /// <summary>
        /// Copies the hidden tab 1 controls into frameAttris by control Name. Labels and buttons
        /// yield a null value and are skipped, combos give their trimmed Text.
        /// </summary>
        private void SaveComboStatesFromTab1()
        {
            foreach (Control tab1ctrl in this.groupBox1.Controls)
            {
                string tag = tab1ctrl.Name;
                if (string.IsNullOrEmpty(tag)) continue;
                // 判断控件类型（ComboBox或TextBox）并获取值
                string value = (tab1ctrl as ComboBox)?.Text?.Trim() ?? (tab1ctrl as TextBox)?.Text?.Trim();
                if (value == null) continue;
                if (tab1ctrl is ComboBox && comboSetters.TryGetValue(tag, out var setter))
                    setter(this.frameAttris, value);
                else if (tab1ctrl is TextBox && textSetters.TryGetValue(tag, out var textSetter))
                    textSetter(this.frameAttris, value);
            }
        }
        /// <summary>
        /// groupBox2 holds exactly one FlowLayoutPanel of field Panels, as built by
        /// CreateAutoComboControls, so only the first is read. Each combo's Text, including typed
        /// text, and its panel's visibility flag go back into its ComboboxFrame.
        /// </summary>
        private void SaveComboStatesFromTab2()
        {
            if (groupBox2 == null) return;
            // The foreach casts every child to FlowLayoutPanel; CreateAutoComboControls puts
            // nothing else into groupBox2.
            foreach (FlowLayoutPanel fp in groupBox2.Controls)
            {
                foreach (Panel panel in fp.Controls)
                {
                    foreach (Control ctrl in panel.Controls)
                    {
                        if (ctrl is ComboBox cb)
                        {
                            var frame = this.comboToFrameMap[cb];
                            // Panel.Tag always holds a bool: true when created or shown again by
                            // allShowButton, false after its hide button.
                            frame.m_GroupIsVisi = (bool)panel.Tag;
                            frame.SelectedItem = cb.Text;
                            frame.AutoAddIfNotExist(true, true);
                        }
                    }
                }
                break; // 只循环一次
            }
        }
        /// <summary>
        /// Reassigning DataSource through null makes each combo re-read its list, then the saved
        /// selection is reapplied.
        /// </summary>
        private void RestoreComboStatesToTab2()
        {
            foreach (var kv in comboToFrameMap)
            {
                ComboBox cb = kv.Key;             // tab2 控件
                ComboboxFrame state = kv.Value;   // 保存的状态对象

                // 刷新 DataSource
                cb.DataSource = null;
                cb.DataSource = state.DataSource;

                // 恢复 SelectedItem
                cb.SelectedItem = state.SelectedItem;
            }
        }

        #endregion

        /// <summary>
        /// Shares the ComboboxFrame's list object with the combo, as InitGroupbox relies on.
        /// </summary>
        private   void SetCombobox(ComboboxFrame cf, ComboBox cb)
        {
            cb.DataSource = cf.DataSource;
        }
        /// <summary>
        /// Manual preprocessing checks less than Export, and returns silently when nothing changed
        /// since the last run.
        /// </summary>
        private void btpredeal_Click(object sender, EventArgs e)
        {
            try
            {
                _outputFolder = txtOutput.Text;
                if (string.IsNullOrEmpty(_outputFolder))
                {
                    MessageBox.Show("请先选择输出文件夹！");
                    return;
                }
                if (listView1.Items == null || listView1.Items != null && listView1.Items.Count == 0)
                {
                    MessageBox.Show("请先添加需要预处理的 Pipe/Branch！");
                    return;
                }
                if (isotemp_cb.SelectedItem != null && dic_IsoFileNameToPaths.ContainsKey(isotemp_cb.SelectedItem.ToString()))
                {
                    string drawNum = "";
                    int startNum = 1;
                    // Uses the same prefix and start-number rule as Export, so both buttons number
                    // sheets the same way.
                    GetDrawNameAndNumber(ref drawNum, ref startNum);
                    if (string.IsNullOrEmpty(drawNum))
                    {
                        MessageBox.Show("请先去【设置】里面设置图号前缀！");
                        return;
                    }
                    var optionFile = dic_IsoFileNameToPaths[isotemp_cb.SelectedItem.ToString()];
                    // Compares the list, template path, prefix and start number with those
                    // recorded by the last run that completed.
                    bool isChanged = checkListIsChange.JudgeIsChanged(listView1.Items, optionFile, drawNum, startNum);
                    // A silent return leaves the grid and IsoDxfFilePath from the last run as they
                    // were.
                    if (!isChanged) return;
                    ExecutePreDeal(optionFile, drawNum, startNum);
                }
                else
                {
                    MessageBox.Show("请先选择ISO标准模板文件！");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("预处理失败！错误信息：", ex);
                MessageBox.Show("预处理失败！错误信息：" + ex.Message);
            }
        }

        /// <summary>
        /// The tab 2 fields for the current frame take priority, matched by the exact labels 起始序号
        /// and 图号前缀. Without them frameAttris supplies the values. The start number always ends at
        /// least 1.
        /// </summary>
        private void GetDrawNameAndNumber(ref string drawNum, ref int startNum)
        {
            // last_FramedxfPath changes only when SetAutoAttri reaches a new path, at startup or
            // on entering tab 2. Values can therefore come from the frame last built on tab 2,
            // even when framedxf_cb now shows another frame.
            if (last_FramedxfPath != null && M_DicFrameComboboxDatas.ContainsKey(last_FramedxfPath))
            {
                // When several entries share a label, the last one wins, because each match
                // overwrites the previous value.
                foreach (FrameComboboxData frameComboboxData in M_DicFrameComboboxDatas[last_FramedxfPath])
                {
                    if (frameComboboxData.m_LabelName == "起始序号")
                    {
                        // A failed TryParse sets startNum to 0, not back to 1; the check at the
                        // end then restores 1. "abc" and "-3" both give 1, "12" gives 12.
                        int.TryParse(frameComboboxData.m_ComboboxFrame.SelectedItem, out startNum);
                    }
                    else if (frameComboboxData.m_LabelName == "图号前缀")
                    {
                        // A null SelectedItem gives a null prefix, which Export and
                        // btpredeal_Click both treat as missing.
                        drawNum = frameComboboxData.m_ComboboxFrame.SelectedItem;
                    }
                }
            }
            else
            {
                drawNum = frameAttris.TB_DrawingNoPrefix;
                // Example: "0" parses to 0 and is raised to 1 below, while "7" gives 7.
                int.TryParse(frameAttris.TB_StartingSerialNo, out startNum);
            }
            if (startNum <= 0)
            {
                startNum = 1;
            }
        }

        //执行预处理
        private void ExecutePreDeal(string optionFile, string drawNum, int startNum)
        {
            // Regenerates every listed element into a new LHP(yyyy-MM-dd-HH-mm-ss) folder under
            // the output folder. Two runs within the same second reuse that folder.
            LogHelper.Info("开始执行预处理！");
            // num is passed by reference to MoveDxfToOutDir and ends one past the last drawing
            // number issued.
            int num = startNum;
            //清空数据
            dataGridView1.Rows.Clear();
            // Replaced rather than cleared, since the previous dictionary object may already have
            // been handed to a saved FormVM.
            dic_FileNameToDrawAddInfo = new Dictionary<string, DrawAddInfo>();
            // 创建输出目录
            string lhpdir = "LHP(" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ")";
            lhpdir= Path.Combine(_outputFolder, lhpdir);
            if (!Directory.Exists(lhpdir))
            {
                Directory.CreateDirectory(lhpdir);
                LogHelper.Info("创建该输出路径完成：" + lhpdir + "！");
            }
            else
            {
                LogHelper.Info("该输出路径已存在："+ lhpdir + "！");
            }
            // Elements are processed in list order, and num carries over between them. Example:
            // start 1, first pipe with two sheets → 1 and 2, next pipe → 3.
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                ListViewItem item = listView1.Items[i];
                // Elements are looked up again by name at run time. One that comes back null or
                // invalid is logged and skipped.
                DbElement ce = DbElement.GetElement(item.Text);
                if (ce != null && ce.IsValid)
                {
                    string name = item.Text;
                    string type = ce.GetString(DbAttributeInstance.TYPE);
                    // TYPE must be exactly PIPE or BRAN; other elements and invalid names are
                    // skipped without a message.
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(type) && (type == "PIPE" || type == "BRAN"))//只需要BRAN和PIPE
                    {
                        // 生成纯ISO DXF
                        GeneratePureIsoDxf(name, type, optionFile);
                        // 将DXF文件移动到专用文件夹
                        MoveDxfToOutDir(lhpdir, name, drawNum, ref num);
                    }
                }
                else
                {
                    LogHelper.Info("当前元素DbElement居然是空的或者是无效的："+ item.Text + "！");
                }
            
            }
            // 添加到数据表格
            foreach (KeyValuePair<string, DrawAddInfo> s in dic_FileNameToDrawAddInfo)
            {
                dataGridView1.Rows.Add(new object[] { s.Value.DrawNum, s.Value.DrawName });
            }
            // The change-check state and IsoDxfFilePath are updated only after every element
            // succeeded. An exception midway leaves the previous run's state, so the new inputs
            // still count as changed.
            checkListIsChange.SaveData(listView1.Items, optionFile,  drawNum, startNum);
            IsoDxfFilePath = lhpdir;
        }
        #endregion

        /// <summary>
        /// The per-row column count applies only to merged output.
        /// </summary>
        private void cbmerge_CheckedChanged(object sender, EventArgs e)
        {
            if (cbmerge.Checked)
            {
                label6.Enabled = true;
                txtdrawcount.Enabled = true;
            }
            else
            {
                label6.Enabled = false;
                txtdrawcount.Enabled = false;
            }
        }
        #region 页面切换显示事件
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            int current = tabControl1.SelectedIndex;
            SwitchTab(current);
        }
        private void SwitchTab(int current, bool isinit=false)
        {
            if (current == 0)
            {
                // 从 Tab2 返回 Tab1，收集 tab2 状态
                if (_previousTabIndex == 1)
                {
                    // Leaving tab 2 for tab 1 writes the tab 2 combo values back into their
                    // ComboboxFrames, which GetDrawNameAndNumber reads.
                    SaveComboStatesFromTab2();
                }
            }
            else if (current == 1)
            {
                // Entering tab 2 rebuilds the fields when the frame path changed, otherwise it
                // restores them.
                SetAutoAttri(framedxf_cb.Text, dic_FrameFileNameToPaths);
            }
            // Recorded after handling, so the next call still knows which tab was left.
            _previousTabIndex = current;
        }
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored while Init runs. Both radio buttons share this handler, so one switch runs
            // SetAutoAttri twice; the second call takes the same-path restore branch.
            if (IsLoading==false)
            {
              
                // groupBox1 stays hidden and groupBox2, if it exists, is shown, as at the end of
                // Init.
                groupBox1.Visible = false;
                if (groupBox2 != null) groupBox2.Visible = true;
                allShowButton.Visible = true;
                // Uses the frame name currently shown, the same call that entering tab 2 makes.
                SetAutoAttri(framedxf_cb.Text, dic_FrameFileNameToPaths);

            }
        }
        #endregion
        /// <summary>
        /// Full path of the frame whose fields are currently built on tab 2, and the key
        /// GetDrawNameAndNumber uses for M_DicFrameComboboxDatas. It is null until SetAutoAttri
        /// first reaches a different path.
        /// </summary>
        private string last_FramedxfPath;
        //自动分析属性
        private void SetAutoAttri1(string framedxf_cbtext, Dictionary<string, string> dic_TempFrameFileNameToPaths)
        {
            try
            {
                if (dic_TempFrameFileNameToPaths.ContainsKey(framedxf_cbtext))
                {
                    string framedxfpath = dic_TempFrameFileNameToPaths[framedxf_cbtext];
                    if (!File.Exists(framedxfpath))
                    {
                        if (!IsLoading)
                        {
                            MessageBox.Show("图框文件【" + framedxfpath + "】不存在，请重新选择！");
                        }
                        return;
                    }
                    // 检查路径是否变化
                    if (last_FramedxfPath == framedxfpath)
                    {
                        // 路径没变化，直接恢复 tab2 状态
                        try { RestoreComboStatesToTab2(); }
                        catch (Exception ex) { LogHelper.Error("恢复 tab2 状态失败：", ex); }
                        return;
                    }
                    ReadFrameAttri readFrameAttri = new ReadFrameAttri(framedxfpath);
                    Dictionary<string, string> dic_fieldsToModify = new Dictionary<string, string>();
                    dic_fieldsToModify.Add("图号前缀", "FA0101-J0604-");
                    dic_fieldsToModify.Add("起始序号", "1");
                    //获取图框框架属性信息
                    Dictionary<string, string> frameattri = readFrameAttri.Read();
                    if (frameattri != null && frameattri.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> kv in frameattri)
                        {
                            if (!UnnecessaryAttrs.Contains(kv.Key))
                            {
                                dic_fieldsToModify.Add(kv.Key, kv.Value);
                            }
                        }
                        // 创建动态控件
                        CreateAutoComboControls(framedxfpath, dic_fieldsToModify, "图框属性");
                    }
                    else
                    {
                        MessageBox.Show("未找到图框属性，请检查当前图框是否有属性存在！");
                    }
                    // Recorded even when the frame had no attributes, so the next call with this
                    // path goes straight to the restore branch.
                    last_FramedxfPath = framedxfpath; // 更新路径记录
                }
                else
                {
                    if (!IsLoading)
                    {
                        MessageBox.Show("请先选择图框文件！");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("自动识别属性设置报错：", ex);
                MessageBox.Show("自动识别属性设置报错：" + ex.Message);

            }
        }
        //自动分析属性
        private void SetAutoAttri(string framedxf_cbtext, Dictionary<string, string> dic_TempFrameFileNameToPaths)
        {
            // Every early exit shows a message only after Load, i.e. when IsLoading is false.
            try
            {
                if (dic_TempFrameFileNameToPaths == null)
                {
                    LogHelper.Info("传入的图框字典为 null。");
                    if (!IsLoading)
                        MessageBox.Show("请先选择图框文件！");
                    return;
                }

                if (string.IsNullOrEmpty(framedxf_cbtext))
                {
                    if (!IsLoading)
                        MessageBox.Show("请先选择图框文件！");
                    return;
                }

                // The lookup uses the name shown in framedxf_cb. A restored name with no entry
                // ends here, silently while Init is still running.
                if (!dic_TempFrameFileNameToPaths.TryGetValue(framedxf_cbtext, out var framedxfpath) || string.IsNullOrEmpty(framedxfpath))
                {
                    if (!IsLoading)
                        MessageBox.Show("未能找到图框文件【" + framedxf_cbtext + "】对应的路径，请重新选择！");
                    return;
                }

                if (!System.IO.File.Exists(framedxfpath))
                {
                    if (!IsLoading)
                        MessageBox.Show("图框文件【" + framedxfpath + "】不存在，请重新选择！");
                    return;
                }

                // 检查路径是否变化
                if (last_FramedxfPath == framedxfpath)
                {
                    // 路径没变化，直接恢复 tab2 状态
                    try
                    {
                        // 如果动态字典为空（可能项目 JSON 没有数据），则提示（除非首次加载时有意静默）
                        if (this.comboToFrameMap.Count == 0 && !IsLoading)
                        {
                            // Skipped while loading, so restoring a frame that has no fields stays
                            // silent.
                            MessageBox.Show("未找到图框属性，请检查当前图框是否有属性存在！");
                        }
                        // With an unchanged path the existing controls are kept and only reloaded
                        // from their ComboboxFrames.
                        RestoreComboStatesToTab2();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error("恢复 tab2 状态失败：", ex);
                    }
                    return;
                }

                // 路径发生变化：说明要重新分析图框并重建动态控件
                last_FramedxfPath = framedxfpath;

                // groupBox2 is detached from tabPage2 before its children are disposed. It is then
                // set to null, so CreateAutoComboControls creates a new one.
                try
                {
                    // The old controls are removed before the frame is read, so a failed read
                    // below leaves tab 2 without any fields.
                    if (groupBox2 != null)
                    {
                        try
                        {
                            // 将 groupBox2 从 tabPage2 中移除（先移除再释放子控件）
                            if (this.tabPage2.Controls.Contains(groupBox2))
                                this.tabPage2.Controls.Remove(groupBox2);

                            // 逐个释放子控件（包括所有 FlowLayoutPanel 里的 Panel/Control）
                            foreach (var fp in groupBox2.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.Cast<Control>()).ToArray())// 先复制再Dispose，保证安全
                            {
                                // The children are collected into an array first, because
                                // disposing a control removes it from the collection being
                                // enumerated.
                                fp.Dispose();
                            }

                            // 清空 Controls，最后释放 groupBox2 本身
                            groupBox2.Controls.Clear();
                            groupBox2.Dispose();
                        }
                        catch
                        {
                            // 忽略 Dispose 错误，保证整体不崩溃
                        }
                        finally
                        {
                            // 重置引用，为重新创建做准备
                            groupBox2 = null;
                        }
                    }

                    // 清除旧 hideableGroup 面板
                    foreach (var p in hideableGroups.ToList())
                    {
                        try
                        {
                            if (p.Parent != null)
                                p.Parent.Controls.Remove(p);
                            p.Dispose();
                        }
                        catch { /* 忽略单个面板清理失败 */ }
                    }

                    // Only the list is emptied; its panels were disposed above.
                    hideableGroups.Clear();// 不要 Dispose hideableGroups 本身

                    // 清空 combo 与 frame 的映射表（包含我们自动创建的 ComboboxFrame）
                    comboToFrameMap.Clear();
                   
                }
                catch (Exception ex)
                {
                    // Cleanup errors are only logged; the rebuild continues either way.
                    LogHelper.Error("清理旧动态控件时出错：", ex);
                }

                // 重新读取图框属性（创建新的空 ComboboxFrame 与新控件）
                ReadFrameAttri readFrameAttri = null;
                try
                {
                    // last_FramedxfPath already holds this path. After a failed read, the next
                    // call for the same frame therefore takes the restore branch with an empty map
                    // instead of reading the file again.
                    readFrameAttri = new ReadFrameAttri(framedxfpath);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("ReadFrameAttri 构造失败，文件：" + framedxfpath, ex);
                    if (!IsLoading)
                        MessageBox.Show("读取图框文件失败：" + ex.Message);
                    return;
                }

                // The two fixed entries are defaults. A frame attribute with the same key,
                // compared case-insensitively, overwrites them. These two labels are the ones
                // GetDrawNameAndNumber reads.
                var dic_fieldsToModify = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "图号前缀", "FA0101-J0604-" },
                    { "起始序号", "1" }
                };

                Dictionary<string, string> frameattri = null;
                try
                {
                    frameattri = readFrameAttri.Read();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("ReadFrameAttri.Read() 报错：" + framedxfpath, ex);
                    if (!IsLoading)
                        MessageBox.Show("读取图框属性失败：" + ex.Message);
                    return;
                }

                // With no attributes, groupBox2 stays null after the cleanup, so tab 2 shows no
                // fields and SaveComboStatesFromTab2 returns at once.
                if (frameattri != null && frameattri.Count > 0)
                {
                    foreach (var kv in frameattri)
                    {
                        if (kv.Key == null) continue;
                        if (!UnnecessaryAttrs.Contains(kv.Key))
                        {
                            try
                            {
                                // The indexer overwrites existing keys instead of throwing on
                                // duplicates as Add would. Names listed in UnnecessaryAttrs get no
                                // control.
                                dic_fieldsToModify[kv.Key] = kv.Value;
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error("合并图框属性到临时字典时出错，Key:" + kv.Key, ex);
                            }
                        }
                    }

                    // 创建动态控件（CreateAutoComboControls 会创建 groupBox2（如果不存在）并把它加入 tabPage2）
                    CreateAutoComboControls(framedxfpath, dic_fieldsToModify, "图框属性");
                }
                else
                {
                    if (!IsLoading)
                        MessageBox.Show("未找到图框属性，请检查当前图框是否有属性存在！");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("自动识别属性设置报错：", ex);
                if (!IsLoading)
                    MessageBox.Show("自动识别属性设置报错：" + ex.Message);
            }
        }

        //动态创建属性配置
        private void CreateAutoComboControls1(string framedxfpath, Dictionary<string, string> fieldData, string groupTitle)
        {
            if (fieldData == null || fieldData.Count == 0) return;
            // 创建新的 GroupBox
            if(groupBox2 == null)
            {
                groupBox2 = new GroupBox
                {
                    Text = groupTitle, // ← 使用参数
                    Name = "groupBox2",
                    Location = new Point(8, 55),
                    Size = new Size(776, 395),
                    TabIndex = 0,
                    TabStop = false
                };
            }
            else
            {
                groupBox2.Controls.Clear();
            }
            // 一体化排布：FlowLayoutPanel
            FlowLayoutPanel flp = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = true,
                Padding = new Padding(0, 10, 0, 10)
            };
            groupBox2.Controls.Add(flp);
            // 基础布局参数
            int labelWidth = 100;
            int comboWidth = 190;
            int buttonWidth = 20;
            var enumerator = fieldData.GetEnumerator();
            //创建的时候要么需要新建ComboboxFrame，要么需要的用保存的旧的comboboxFrame
            List<FrameComboboxData> frameComboboxDatas = new List<FrameComboboxData>();
            if (this.M_DicFrameComboboxDatas.ContainsKey(framedxfpath))
            {
                frameComboboxDatas = this.M_DicFrameComboboxDatas[framedxfpath];
            }
            for (int i = 0; i < fieldData.Count; i++)
            {
                enumerator.MoveNext();
                // 单个属性的 GroupBox（避免 Label 错位）
                Panel group = CreateSingleFieldGroup(
                frameComboboxDatas,
                enumerator.Current.Key,
                enumerator.Current.Value,
                labelWidth,
                comboWidth,
                buttonWidth);
                group.Width = 318;
                group.Height = 30;
                group.Margin = new Padding(0, 0, 10, 6);
                flp.Controls.Add(group);
                hideableGroups.Add(group);
            }
            if (frameComboboxDatas.Count > 0)
            {
                if (!this.M_DicFrameComboboxDatas.ContainsKey(framedxfpath))
                {
                    this.M_DicFrameComboboxDatas.Add(framedxfpath, frameComboboxDatas);
                }
                else
                {
                    this.M_DicFrameComboboxDatas[framedxfpath] = frameComboboxDatas;
                }
            }
            // 延迟布局
            flp.SuspendLayout();
            flp.ResumeLayout();
            // 加到页面
            this.tabPage2.Controls.Add(groupBox2);
        }
        /// <summary>
        /// Builds one label/combo/hide-button panel per field inside a single FlowLayoutPanel in
        /// groupBox2. Empty fieldData does nothing; SetAutoAttri always passes at least the two
        /// fixed fields.
        /// </summary>
        private void CreateAutoComboControls(string framedxfpath, Dictionary<string, string> fieldData, string groupTitle)
        {
            if (fieldData == null || fieldData.Count == 0) return;

            // 1) 清理旧的 hideableGroup 面板与控件映射（先解除引用，再 Dispose）
            try
            {
                // 清理 hideableGroups
                foreach (var p in hideableGroups.ToList())
                {
                    try
                    {
                        if (p.Parent != null)
                            p.Parent.Controls.Remove(p);
                        p.Dispose();
                    }
                    catch { /* 忽略单个面板清理失败 */ }
                }
                // The map is cleared together with the panels, so SaveComboStatesFromTab2 never
                // meets a combo without an entry.
                hideableGroups.Clear();

                // 重要：清空 combo -> frame 映射，释放引用并允许 GC
                comboToFrameMap.Clear();
            }
            catch (Exception ex)
            {
                LogHelper.Error("CreateAutoComboControls 清理旧控件/映射时出错：", ex);
            }

            // 2) 创建或清空 groupBox2
            if (groupBox2 == null)
            {
                // Same place and size as the designer groupBox1, which stays hidden.
                groupBox2 = new GroupBox
                {
                    Text = groupTitle,
                    Name = "groupBox2",
                    Location = new Point(8, 55),
                    Size = new Size(776, 395),
                    TabIndex = 0,
                    TabStop = false
                };
            }
            else
            {
                try
                {
                    groupBox2.Controls.Clear();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("清理 groupBox2.Controls 时出错：", ex);
                }
            }

            // 3) 创建新的 FlowLayoutPanel 并把每个属性生成一个 Panel
            FlowLayoutPanel flp = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = true,
                Padding = new Padding(0, 10, 0, 10)
            };
            // Docked to fill, so the panel takes the group box's client area and wraps the field
            // panels to its width.
            groupBox2.Controls.Add(flp);

            int labelWidth = 100;
            int comboWidth = 190;
            int buttonWidth = 20;

            // fieldData is walked with its enumerator, one MoveNext per field; the count and the
            // enumeration always line up.
            var enumerator = fieldData.GetEnumerator();
            // 优先使用该图框文件以前保存的 ComboboxFrame 列表
            List<FrameComboboxData> frameComboboxDatas = new List<FrameComboboxData>();
            // Saved ComboboxFrames for this frame path are reused, so values survive switching
            // frames. New fields are appended to the same list.
            if (this.M_DicFrameComboboxDatas != null && this.M_DicFrameComboboxDatas.ContainsKey(framedxfpath))
            {
                // The stored list object itself is used, so the entries that
                // CreateSingleFieldGroup appends go straight into M_DicFrameComboboxDatas.
                frameComboboxDatas = this.M_DicFrameComboboxDatas[framedxfpath];
            }

            for (int i = 0; i < fieldData.Count; i++)
            {
                enumerator.MoveNext();

                try
                {
                    Panel group = CreateSingleFieldGroup(
                        frameComboboxDatas,
                        enumerator.Current.Key,
                        enumerator.Current.Value,
                        labelWidth,
                        comboWidth,
                        buttonWidth);

                    // These sizes override the panel's computed 100 + 190 + 20 + 12 = 322 by 38. A
                    // panel ends up 318 by 30 with 10 px right and 6 px bottom margin.
                    group.Width = 318;
                    group.Height = 30;
                    group.Margin = new Padding(0, 0, 10, 6);

                    // In the 776-pixel group box each panel takes 318 + 10 = 328 pixels, so two
                    // fields fit on one row (656) and a third wraps (984).
                    flp.Controls.Add(group);
                    hideableGroups.Add(group);
                }
                catch (Exception ex)
                {
                    // A field that fails is logged and left out; the remaining fields are still
                    // built.
                    LogHelper.Error("创建属性控件时出错，Key:" + enumerator.Current.Key, ex);
                }
            }

            // 保存此次创建的 ComboboxFrame 列表（可在需要时用于保存状态）
            if (frameComboboxDatas.Count > 0)
            {
                // Registers the list under this path so the new entries are kept for the next
                // rebuild and for SaveJsonData.
                this.M_DicFrameComboboxDatas[framedxfpath] = frameComboboxDatas;
            }

            // 4) 加到 tabPage2
            try
            {
                // A reused groupBox2 is already on the page and is not added twice.
                if (!this.tabPage2.Controls.Contains(groupBox2))
                    this.tabPage2.Controls.Add(groupBox2);
            }
            catch (Exception ex)
            {
                LogHelper.Error("将 groupBox2 添加到 tabPage2 时出错：", ex);
            }
        }


        // 创建单个属性控件
        private Panel CreateSingleFieldGroup1(List<FrameComboboxData> frameComboboxDatas, string labelText, string defaultValue, int lblW, int comboW, int btnW)
        {
           
            Panel group = new Panel { Width = lblW + comboW + btnW + 12, Height = 38, AutoSize = false, BorderStyle = BorderStyle.None, Tag = true };
            Label lbl = new Label { Text = labelText+"：", TextAlign = ContentAlignment.MiddleRight, Width = lblW, Location = new Point(0, 5) };
            ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Tag = labelText, Width = comboW, Location = new Point(lblW + 4, 5), FlatStyle = FlatStyle.Standard };
            Button btn = new Button { Text = "×", Width = btnW, Height = 20, TextAlign = ContentAlignment.TopCenter, Location = new Point(lblW + comboW + 8, 5), FlatStyle= FlatStyle.Flat};
            if (DontHideControlStr.Contains(labelText))
            {
                btn.Visible = false;
            }
            else
            {
                btn.Click += (s, e) => { group.Visible = false; group.Tag = false; };
            }
            ComboboxFrame cf = frameComboboxDatas.Where(x => x.m_LabelName == labelText).FirstOrDefault()?.m_ComboboxFrame;
            if (cf == null)
            {
                cf = new ComboboxFrame();
                frameComboboxDatas.Add(new FrameComboboxData { m_LabelName = labelText, m_ComboboxFrame = cf });
                if (!string.IsNullOrEmpty(defaultValue))
                {
                    cf.DataSource.Add(defaultValue);
                    cf.SelectedItem = defaultValue;
                }
            }
            else
            {
                group.Visible = cf.m_GroupIsVisi;
                group.Tag = cf.m_GroupIsVisi;
            }
    

            this.comboToFrameMap[cb] = cf;
            // 绑定
            cb.DataSource = cf.DataSource;
            cb.DataBindings.Add("SelectedItem", cf, "SelectedItem", true, DataSourceUpdateMode.OnPropertyChanged);
            // 添加到 Panel
            group.Controls.Add(lbl);
            group.Controls.Add(cb);
            group.Controls.Add(btn);

            return group;
        }

        /// <summary>
        /// Builds one field row. A saved ComboboxFrame for labelText is reused along with its
        /// visibility; otherwise a new one is created, seeded with defaultValue and appended to
        /// frameComboboxDatas.
        /// </summary>
        private Panel CreateSingleFieldGroup(
     List<FrameComboboxData> frameComboboxDatas,
     string labelText,
     string defaultValue,
     int lblW,
     int comboW,
     int btnW)
        {
            // 每个字段都创建独立的 Panel
            Panel group = new Panel
            {
                Width = lblW + comboW + btnW + 12,
                Height = 38,
                AutoSize = false,
                BorderStyle = BorderStyle.None,
                Tag = true
            };

            // The full-width colon is added only to the label text; the frame list and the combo's
            // Tag keep the plain label.
            Label lbl = new Label
            {
                Text = labelText + "：",
                TextAlign = ContentAlignment.MiddleRight,
                Width = lblW,
                Location = new Point(0, 5)
            };

            // Tag holds the plain label, the same text as m_LabelName. The DropDown style lets the
            // user type values that are not in the list.
            ComboBox cb = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDown,
                Tag = labelText,
                Width = comboW,
                Location = new Point(lblW + 4, 5),
                FlatStyle = FlatStyle.Standard
            };

            // The combo spans 104 to 294 and the button 298 to 318. With the 318-pixel width the
            // caller sets, the button therefore sits flush with the panel's right edge.
            Button btn = new Button
            {
                Text = "×",
                Width = btnW,
                Height = 20,
                TextAlign = ContentAlignment.TopCenter,
                Location = new Point(lblW + comboW + 8, 5),
                FlatStyle = FlatStyle.Flat
            };

            // Fields that must stay visible get a hidden button and no click handler.
            if (DontHideControlStr.Contains(labelText))
            {
                btn.Visible = false;
            }
            else
            {
                // Hiding also sets Tag to false. SaveComboStatesFromTab2 stores that flag, so the
                // field stays hidden on the next rebuild.
                btn.Click += (s, e) =>
                {
                    group.Visible = false;
                    group.Tag = false;
                };
            }

            ComboboxFrame cf = (frameComboboxDatas != null)
                ? frameComboboxDatas.Where(x => x.m_LabelName == labelText).FirstOrDefault()?.m_ComboboxFrame
                : null;

            // Matching is by exact label text, so an attribute renamed in the frame gets a new
            // entry and the old one stays in the list.
            if (cf == null)
            {
                cf = new ComboboxFrame(); // 每个字段独立
                frameComboboxDatas.Add(new FrameComboboxData
                {
                    m_LabelName = labelText,
                    m_ComboboxFrame = cf
                });

                // An empty frame value leaves the list empty and nothing selected.
                if (!string.IsNullOrEmpty(defaultValue))
                {
                    try
                    {
                        cf.DataSource.Add(defaultValue);
                        cf.SelectedItem = defaultValue;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error("给 ComboboxFrame 添加默认值时出错：" + labelText, ex);
                    }
                }
            }
            else
            {
                try
                {
                    // A reused frame restores the visibility and flag the user last chose.
                    group.Visible = cf.m_GroupIsVisi;
                    group.Tag = cf.m_GroupIsVisi;
                }
                catch
                {
                    // 忽略设置失败
                }
            }

            try
            {
                // cb was created just above, so it is never in the map yet and is always added.
                if (!comboToFrameMap.ContainsKey(cb))
                    comboToFrameMap[cb] = cf;
            }
            catch (Exception ex)
            {
                LogHelper.Error("添加 comboToFrameMap 时出错：", ex);
            }

            try
            {
                // DataSource is set through null so the combo is bound afresh to the frame's list.
                cb.DataSource = null;
                cb.DataSource = cf.DataSource;
                // Two-way binding: a selection made in the combo is written back to the
                // ComboboxFrame as soon as it changes.
                cb.DataBindings.Add("SelectedItem", cf, "SelectedItem", true, DataSourceUpdateMode.OnPropertyChanged);
            }
            catch (Exception ex)
            {
                // A binding failure is only logged; the panel is still returned, with an unbound
                // combo.
                LogHelper.Error("绑定 ComboBox 数据源失败：" + labelText, ex);
            }
            // 添加控件
            group.Controls.Add(lbl);
            group.Controls.Add(cb);
            group.Controls.Add(btn);

            return group;
        }

        // 恢复显示
        private void allShowButton_Click(object sender, EventArgs e)
        {
            // Shows every dynamic field again and resets its flag, so the next save records all of
            // them as visible.
            foreach (var p in hideableGroups)
            {
                p.Visible = true;
                p.Tag = true;
            }
        }
        //Tab1 -> Tab2 的默认数据设置
        private void SetDefaultAttri()
        {
            if (this.frameAttris != null)
            {
                cbzy.SelectedItem = frameAttris.CB_Major.SelectedItem;
                cbxs.SelectedItem = frameAttris.CB_ProjectLeader.SelectedItem;
                cbsd.SelectedItem = frameAttris.CB_Approver.SelectedItem;
                cbzcs.SelectedItem = frameAttris.CB_RegisteredEngineer.SelectedItem;
                cbsh.SelectedItem = frameAttris.CB_Reviewer.SelectedItem;
                cbjh.SelectedItem = frameAttris.CB_Checker.SelectedItem;
                cbjd.SelectedItem = frameAttris.CB_Phase.SelectedItem;
                cbsj.SelectedItem = frameAttris.CB_Designer.SelectedItem;
                cbzt.SelectedItem = frameAttris.CB_Drafter.SelectedItem;
                cbzwzx.SelectedItem = frameAttris.CB_SubItemCN.SelectedItem;
                tbbl.Text = frameAttris.TB_Scale;
                tbrq.Text = frameAttris.TB_Date;
                tbbb.Text = frameAttris.TB_Version;
                tbzwxm.Text = frameAttris.TB_ProjectNameCN;
                tbywxm.Text = frameAttris.TB_ProjectNameEN;
                tbqsxh.Text = frameAttris.TB_StartingSerialNo;
            }
        }
        #region 关闭事件
        private void MainForm_Closed(object sender,EventArgs e)
        {
            // Saved with the default empty filePath, matching how Init reads "<ProjectName>.json".
            this.SaveJsonData(this.ProjectName);
        }
        /// <summary>
        /// Nothing is written when frameAttris is null or fileName is empty. The same method writes
        /// the converter's JSON into the output folder when Export passes filePath.
        /// </summary>
        private void SaveJsonData(string fileName, string filePath = "")
        {
            //最新的图数据
            if (frameAttris != null && !string.IsNullOrEmpty(fileName))
            {
                FormVM formVM = new FormVM();
                formVM.M_DicFrameComboboxDatas = M_DicFrameComboboxDatas;
                formVM.M_FrameAttris = this.frameAttris;
                formVM.M_LstUserInfos = this.userList;
                formVM.dic_IsoFileNameToPaths = this.dic_IsoFileNameToPaths;
                formVM.dic_FrameFileNameToPaths = this.dic_FrameFileNameToPaths;
                formVM.M_OutputPath = this.txtOutput.Text;
                // The combos' Text holds the displayed file names, which Init looks up again in
                // the saved dictionaries on the next start.
                formVM.M_SelectIsoFileName = this.isotemp_cb.Text;
                formVM.M_SelectFrameFileName = this.framedxf_cb.Text;
                formVM.M_SelectFontFileName = this.txtfont.Text;
                // The font TextBox holds the full path, so it is stored as both the file name and
                // the path.
                formVM.M_SelectFontFilePath = this.txtfont.Text;
                formVM.M_SelectBigFontFileName = this.txtbigfont.Text;
                formVM.M_SelectBigFontFilePath = this.txtbigfont.Text;
                formVM.M_DrawColCount = this.txtdrawcount.Text;
                formVM.M_IsMerge = this.cbmerge.Checked;
                formVM.M_PBSelectIndex = this.cbselecttype.SelectedIndex;
                formVM.M_IsoDxfFilePath = this.IsoDxfFilePath;
                formVM.dic_FileNameToDrawAddInfo = dic_FileNameToDrawAddInfo;
                formVM.M_IsAdaptive = this.cbadaptive.Checked;
                // Always false, which makes Init rebuild the tab 2 fields from the saved frame on
                // the next start.
                formVM.M_IsSelectDefaultAttri = false;
                if (CacheTools.Save(formVM, fileName + ".json", filePath))
                {
                    LogHelper.Info("保存Json数据成功：" + filePath + "\\" + fileName +".json");
                }
                else
                {
                    // A failed save is only logged, so the window still closes and Export still
                    // starts the converter.
                    LogHelper.Info("保存Json数据失败：" + filePath + "\\" + fileName + ".json");
                }
            }
        }
        #endregion
        /// <summary>
        /// Writes the visible grid columns as CSV. This handler is attached to the whole context
        /// menu strip, so a click anywhere on the menu starts the export.
        /// </summary>
        private void tsmiExportExcel_Click(object sender, EventArgs e)
        {
            // With AllowUserToAddRows false the grid has no placeholder row, so the count is
            // exactly the number of sheets listed.
            if (this.dataGridView1.Rows.Count == 0)
            {
                MessageBox.Show("表格没有数据可导出", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "CSV 文件 (*.csv)|*.csv|所有文件 (*.*)|*.*";
                // The suggested name is 数据导出_ followed by the local date and time in yyyyMMdd_HHmm
                // form and .csv.
                dialog.FileName = "数据导出_" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".csv";
                //打开的路径
                if (!string.IsNullOrEmpty(IsoDxfFilePath) && Directory.Exists(IsoDxfFilePath))
                {
                    dialog.InitialDirectory = IsoDxfFilePath; // 设置起始目录
                }
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Encoding.UTF8 writes a byte-order mark. Every field is quoted and inner
                        // quotes are doubled: a"b becomes "a""b".
                        using (StreamWriter writer = new StreamWriter(dialog.FileName, false, Encoding.UTF8))
                        {
                            List<string> headers = new List<string>();
                            foreach (DataGridViewColumn column in dataGridView1.Columns)//列标头
                            {
                                // Only visible columns are written, and each cell below is tested
                                // the same way, so every row lines up with the header.
                                if (column.Visible)//可见的时候才写入
                                {
                                    // 转义双引号（CSV 中双引号需要转义）
                                    string header = "\"" + (column.HeaderText ?? "").Replace("\"", "\"\"") + "\"";
                                    headers.Add(header);
                                }
                            }
                            string headerLine = string.Join(",", headers.ToArray()); // 逗号分隔
                            writer.WriteLine(headerLine);//标题行
                            foreach (DataGridViewRow row in dataGridView1.Rows)//每一行
                            {
                                // With no placeholder row in this grid, this test never skips a
                                // row.
                                if (!row.IsNewRow) // 跳过最后一行空行
                                {
                                    List<string> cells = new List<string>();
                                    foreach (DataGridViewCell cell in row.Cells)
                                    {
                                        if (cell.OwningColumn.Visible)
                                        {
                                            // A null cell becomes an empty quoted field.
                                            string cellValue = cell.Value == null ? "" : cell.Value.ToString();
                                            // 转义双引号
                                            cellValue = "\"" + cellValue.Replace("\"", "\"\"") + "\"";
                                            cells.Add(cellValue);
                                        }
                                    }
                                    // Example: a row with drawing number X-5 and name A/B(1-2) is
                                    // written as "X-5","A/B(1-2)".
                                    string line = string.Join(",", cells.ToArray());
                                    writer.WriteLine(line);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged at Info level together with the exception; the user sees the
                        // message box.
                        LogHelper.Info("导出Excel失败！", ex);
                        MessageBox.Show("导出失败！\n" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// The window is hidden while the modal subitem editor is open. Lists and fields are
        /// reloaded only when the editor was confirmed.
        /// </summary>
        private void subitem_bt_Click(object sender, EventArgs e)
        {
            this.Hide();
            // The editor receives the project name and the current data. Its result is read from
            // dialog.Data only after a confirmed close.
            ProjectSubItemDefinition dialog = new ProjectSubItemDefinition(ProjectName,SubItemData);
            dialog.Owner = this;
            dialog.StartPosition = FormStartPosition.CenterScreen;
            // ShowDialog blocks until the editor closes. This window stays hidden meanwhile and is
            // shown again below, whether or not the edit was confirmed.
            dialog.ShowDialog();
            if(dialog.IsConfirmClose)
            {
                SubItemData = dialog.Data;
                this.InitUnionZWZX();
                this.SetUnionZWZX();
            }
            this.Show();
        }

        private void cbzwzx_SelectedIndexChanged(object sender, EventArgs e)
        {
             this.SetUnionZWZX(); 
        }
        /// <summary>
        /// Keeps the current Chinese subitem when it is still in the list, otherwise selects the
        /// first. Without subitem data the combo and its dependent boxes are cleared.
        /// </summary>
        private void InitUnionZWZX()
        {
            // Captured before the list is replaced, because rebinding can change the current text.
            string selecttext = this.cbzwzx.Text;
            if (SubItemData != null && SubItemData.Rows != null && SubItemData.Rows.Count > 0)
            {
                var subItems = SubItemData.Rows.Select(x => x.ChineseName).ToList();
                if (subItems != null && subItems.Count > 0)
                {
                    // A new list replaces the old binding; the earlier selection is then restored
                    // below by its text.
                    cbzwzx.DataSource= new BindingList<string>(subItems);
                    string selectionitem = subItems.Where(x=>x== selecttext).FirstOrDefault();
                    if(!string.IsNullOrEmpty(selectionitem))
                    {
                        // On this DropDownList combo, setting Text selects the list entry with
                        // that text.
                        cbzwzx.Text = selectionitem;
                    }
                    else
                    {
                        cbzwzx.Text = subItems.FirstOrDefault();
                    }
                }
                else
                {
                    cbzwzx.DataSource = new BindingList<string>{""};
                }
            }
            else
            {
                cbzwzx.DataSource = null;
                cbzwzx.Text = "";
                tbywzx.Text = "";
                tbthqz.Text = "";
            }
        }
        /// <summary>
        /// The English subitem and drawing prefix always follow the selected Chinese subitem. A
        /// name not in the data clears all three.
        /// </summary>
        private void SetUnionZWZX()
        {
            if (SubItemData != null && SubItemData.Rows != null && SubItemData.Rows.Count > 0)
            {
                // When Chinese names repeat, the first matching row wins.
                var item = SubItemData.Rows.Where(x => x.ChineseName == this.cbzwzx.Text).FirstOrDefault();
                if (item !=null )
                {
                    tbywzx.Text = item.EnglishName;
                    tbthqz.Text = item.DrawingPrefix;
                }
                else
                {
                    // Clearing the text leaves no subitem selected, and the English name and
                    // prefix are emptied with it.
                    cbzwzx.Text = "";
                    tbywzx.Text = "";
                    tbthqz.Text = "";
                }
            }
            else
            {
                cbzwzx.DataSource = null;
                cbzwzx.Text = "";
                tbywzx.Text = "";
                tbthqz.Text = "";
            }
        }

        #region 窗体设计器生成的代码
        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1 and the grid's context menu strip, both created with it in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for a fixed 816 by 549 window. Tab 1 holds a path bar, the element list
        /// with its buttons beside the drawing grid, and an export bar. Tab 2 holds the radio panel
        /// and the hidden groupBox1, whose place groupBox2 takes at runtime. radioButton1 is hidden
        /// and sits at the same point as radioButton2. Load, Closed, the tab switch and every
        /// button are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IsoDxfWithFrameForm));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            this.txtOutput = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.isotemp_cb = new ComboBox();
            this.framedxf_cb = new ComboBox();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.pnlTopBar = new Panel();
            this.btbigfont = new Button();
            this.txtbigfont = new TextBox();
            this.label5 = new Label();
            this.btfont = new Button();
            this.txtfont = new TextBox();
            this.label4 = new Label();
            this.btoutput = new Button();
            this.btdxfframe = new Button();
            this.btisotemp = new Button();
            this.pnlMainArea = new Panel();
            this.pnlPipeHeader = new Panel();
            this.lblPipeList = new Label();
            this.cbselecttype = new ComboBox();
            this.listView1 = new ListView();
            this.pnlPipeTools = new Panel();
            this.add_bt = new Button();
            this.sub_bt = new Button();
            this.clear_bt = new Button();
            this.up_bt = new Button();
            this.down_bt = new Button();
            this.btpredeal = new Button();
            this.pnlDrawHeader = new Panel();
            this.lblDrawList = new Label();
            this.dataGridView1 = new DataGridView();
            this.图号 = new DataGridViewTextBoxColumn();
            this.图名 = new DataGridViewTextBoxColumn();
            this.tsmiExportExcel = new ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.pnlBottomBar = new Panel();
            this.label6 = new Label();
            this.txtdrawcount = new TextBox();
            this.cbmerge = new CheckBox();
            this.cbadaptive = new CheckBox();
            this.btopiso = new Button();
            this.btpdf = new Button();
            this.tabPage2 = new TabPage();
            this.panel1 = new Panel();
            this.radioButton1 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.allShowButton = new Button();
            this.groupBox1 = new GroupBox();
            this.tbywzx = new TextBox();
            this.subitem_bt = new Button();
            this.tbywxm = new TextBox();
            this.tbzwxm = new TextBox();
            this.tbthqz = new TextBox();
            this.tbqsxh = new TextBox();
            this.label23 = new Label();
            this.label24 = new Label();
            this.label21 = new Label();
            this.cbzwzx = new ComboBox();
            this.label22 = new Label();
            this.label20 = new Label();
            this.label19 = new Label();
            this.tbbb = new TextBox();
            this.tbrq = new TextBox();
            this.tbbl = new TextBox();
            this.label17 = new Label();
            this.cbzt = new ComboBox();
            this.label18 = new Label();
            this.label15 = new Label();
            this.cbsj = new ComboBox();
            this.label16 = new Label();
            this.cbjd = new ComboBox();
            this.label13 = new Label();
            this.cbjh = new ComboBox();
            this.label14 = new Label();
            this.label11 = new Label();
            this.cbsh = new ComboBox();
            this.label12 = new Label();
            this.cbzcs = new ComboBox();
            this.label10 = new Label();
            this.cbsd = new ComboBox();
            this.label7 = new Label();
            this.cbxs = new ComboBox();
            this.label9 = new Label();
            this.cbzy = new ComboBox();
            this.label8 = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.pnlTopBar.SuspendLayout();
            this.pnlMainArea.SuspendLayout();
            this.pnlPipeHeader.SuspendLayout();
            this.pnlPipeTools.SuspendLayout();
            this.pnlDrawHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.tsmiExportExcel.SuspendLayout();
            this.pnlBottomBar.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtOutput
            // 
            this.txtOutput.BackColor = Color.White;
            this.txtOutput.BorderStyle = BorderStyle.FixedSingle;
            this.txtOutput.Font = new Font("Microsoft YaHei UI", 9F);
            this.txtOutput.Location = new Point(76, 11);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new Size(270, 23);
            this.txtOutput.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft YaHei UI", 9F);
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(8, 14);
            this.label2.Name = "label2";
            this.label2.Size = new Size(68, 17);
            this.label2.TabIndex = 5;
            this.label2.Text = "输出路径:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft YaHei UI", 9F);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(8, 43);
            this.label1.Name = "label1";
            this.label1.Size = new Size(68, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "DXF图框:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft YaHei UI", 9F);
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(8, 72);
            this.label3.Name = "label3";
            this.label3.Size = new Size(68, 17);
            this.label3.TabIndex = 9;
            this.label3.Text = "ISO模板:";
            // 
            // isotemp_cb
            // 
            this.isotemp_cb.BackColor = Color.White;
            this.isotemp_cb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.isotemp_cb.FlatStyle = FlatStyle.Flat;
            this.isotemp_cb.Font = new Font("Microsoft YaHei UI", 9F);
            this.isotemp_cb.FormattingEnabled = true;
            this.isotemp_cb.Location = new Point(76, 69);
            this.isotemp_cb.Name = "isotemp_cb";
            this.isotemp_cb.Size = new Size(270, 25);
            this.isotemp_cb.TabIndex = 10;
            // 
            // framedxf_cb
            // 
            this.framedxf_cb.BackColor = Color.White;
            this.framedxf_cb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.framedxf_cb.FlatStyle = FlatStyle.Flat;
            this.framedxf_cb.Font = new Font("Microsoft YaHei UI", 9F);
            this.framedxf_cb.FormattingEnabled = true;
            this.framedxf_cb.Location = new Point(76, 40);
            this.framedxf_cb.Name = "framedxf_cb";
            this.framedxf_cb.Size = new Size(270, 25);
            this.framedxf_cb.TabIndex = 11;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Bold);
            this.tabControl1.ItemSize = new Size(110, 36);
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Margin = new Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(800, 510);
            this.tabControl1.TabIndex = 12;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = Color.FromArgb(236, 240, 245);
            this.tabPage1.Controls.Add(this.pnlTopBar);
            this.tabPage1.Controls.Add(this.pnlMainArea);
            this.tabPage1.Controls.Add(this.pnlBottomBar);
            this.tabPage1.Font = new Font("Microsoft YaHei UI", 9F);
            this.tabPage1.Location = new Point(4, 40);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(0);
            this.tabPage1.Size = new Size(792, 466);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "  图纸处理  ";
            // 
            // pnlTopBar
            // 
            this.pnlTopBar.BackColor = Color.FromArgb(44, 62, 80);
            this.pnlTopBar.Controls.Add(this.btbigfont);
            this.pnlTopBar.Controls.Add(this.txtbigfont);
            this.pnlTopBar.Controls.Add(this.label5);
            this.pnlTopBar.Controls.Add(this.btfont);
            this.pnlTopBar.Controls.Add(this.txtfont);
            this.pnlTopBar.Controls.Add(this.label4);
            this.pnlTopBar.Controls.Add(this.txtOutput);
            this.pnlTopBar.Controls.Add(this.label2);
            this.pnlTopBar.Controls.Add(this.label1);
            this.pnlTopBar.Controls.Add(this.label3);
            this.pnlTopBar.Controls.Add(this.isotemp_cb);
            this.pnlTopBar.Controls.Add(this.framedxf_cb);
            this.pnlTopBar.Controls.Add(this.btoutput);
            this.pnlTopBar.Controls.Add(this.btdxfframe);
            this.pnlTopBar.Controls.Add(this.btisotemp);
            this.pnlTopBar.Dock = DockStyle.Top;
            this.pnlTopBar.Location = new Point(0, 0);
            this.pnlTopBar.Name = "pnlTopBar";
            this.pnlTopBar.Size = new Size(792, 105);
            this.pnlTopBar.TabIndex = 30;
            // 
            // btoutput
            // 
            this.btoutput.BackColor = Color.FromArgb(52, 73, 94);
            this.btoutput.FlatAppearance.BorderSize = 0;
            this.btoutput.FlatStyle = FlatStyle.Flat;
            this.btoutput.Font = new Font("Microsoft YaHei UI", 9F);
            this.btoutput.ForeColor = Color.White;
            this.btoutput.Location = new Point(351, 10);
            this.btoutput.Name = "btoutput";
            this.btoutput.Size = new Size(28, 25);
            this.btoutput.TabIndex = 3;
            this.btoutput.Text = "…";
            this.btoutput.Width = 32;
            this.toolTip1.SetToolTip(this.btoutput, "选择输出路径");
            this.btoutput.UseVisualStyleBackColor = false;
            this.btoutput.Click += new EventHandler(this.btnSelectOutput_Click);
            // 
            // btdxfframe
            // 
            this.btdxfframe.BackColor = Color.FromArgb(52, 73, 94);
            this.btdxfframe.FlatAppearance.BorderSize = 0;
            this.btdxfframe.FlatStyle = FlatStyle.Flat;
            this.btdxfframe.Font = new Font("Microsoft YaHei UI", 9F);
            this.btdxfframe.ForeColor = Color.White;
            this.btdxfframe.Location = new Point(351, 39);
            this.btdxfframe.Name = "btdxfframe";
            this.btdxfframe.Size = new Size(28, 25);
            this.btdxfframe.TabIndex = 2;
            this.btdxfframe.Text = "…";
            this.btdxfframe.Width = 32;
            this.toolTip1.SetToolTip(this.btdxfframe, "选择DXF图框文件");
            this.btdxfframe.UseVisualStyleBackColor = false;
            this.btdxfframe.Click += new EventHandler(this.btnSelectFrame_Click);
            // 
            // btisotemp
            // 
            this.btisotemp.BackColor = Color.FromArgb(52, 73, 94);
            this.btisotemp.FlatAppearance.BorderSize = 0;
            this.btisotemp.FlatStyle = FlatStyle.Flat;
            this.btisotemp.Font = new Font("Microsoft YaHei UI", 9F);
            this.btisotemp.ForeColor = Color.White;
            this.btisotemp.Location = new Point(351, 68);
            this.btisotemp.Name = "btisotemp";
            this.btisotemp.Size = new Size(28, 25);
            this.btisotemp.TabIndex = 8;
            this.btisotemp.Text = "…";
            this.btisotemp.Width = 32;
            this.toolTip1.SetToolTip(this.btisotemp, "选择标准ISO模板文件");
            this.btisotemp.UseVisualStyleBackColor = false;
            this.btisotemp.Click += new EventHandler(this.btnSelectISOTemplate_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft YaHei UI", 9F);
            this.label4.ForeColor = Color.White;
            this.label4.Location = new Point(410, 14);
            this.label4.Name = "label4";
            this.label4.Size = new Size(44, 17);
            this.label4.TabIndex = 17;
            this.label4.Text = "字  体:";
            // 
            // txtfont
            // 
            this.txtfont.BackColor = Color.White;
            this.txtfont.BorderStyle = BorderStyle.FixedSingle;
            this.txtfont.Font = new Font("Microsoft YaHei UI", 9F);
            this.txtfont.Location = new Point(456, 11);
            this.txtfont.Name = "txtfont";
            this.txtfont.ReadOnly = true;
            this.txtfont.Size = new Size(230, 23);
            this.txtfont.TabIndex = 15;
            // 
            // btfont
            // 
            this.btfont.BackColor = Color.FromArgb(52, 73, 94);
            this.btfont.FlatAppearance.BorderSize = 0;
            this.btfont.FlatStyle = FlatStyle.Flat;
            this.btfont.Font = new Font("Microsoft YaHei UI", 9F);
            this.btfont.ForeColor = Color.White;
            this.btfont.Location = new Point(691, 10);
            this.btfont.Name = "btfont";
            this.btfont.Size = new Size(28, 25);
            this.btfont.TabIndex = 18;
            this.btfont.Text = "…";
            this.btfont.Width = 32;
            this.toolTip1.SetToolTip(this.btfont, "选择字体文件");
            this.btfont.UseVisualStyleBackColor = false;
            this.btfont.Click += new EventHandler(this.btfont_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Microsoft YaHei UI", 9F);
            this.label5.ForeColor = Color.White;
            this.label5.Location = new Point(410, 72);
            this.label5.Name = "label5";
            this.label5.Size = new Size(44, 17);
            this.label5.TabIndex = 20;
            this.label5.Text = "大字体:";
            // 
            // txtbigfont
            // 
            this.txtbigfont.BackColor = Color.White;
            this.txtbigfont.BorderStyle = BorderStyle.FixedSingle;
            this.txtbigfont.Font = new Font("Microsoft YaHei UI", 9F);
            this.txtbigfont.Location = new Point(456, 69);
            this.txtbigfont.Name = "txtbigfont";
            this.txtbigfont.ReadOnly = true;
            this.txtbigfont.Size = new Size(230, 23);
            this.txtbigfont.TabIndex = 19;
            // 
            // btbigfont
            // 
            this.btbigfont.BackColor = Color.FromArgb(52, 73, 94);
            this.btbigfont.FlatAppearance.BorderSize = 0;
            this.btbigfont.FlatStyle = FlatStyle.Flat;
            this.btbigfont.Font = new Font("Microsoft YaHei UI", 9F);
            this.btbigfont.ForeColor = Color.White;
            this.btbigfont.Location = new Point(691, 68);
            this.btbigfont.Name = "btbigfont";
            this.btbigfont.Size = new Size(28, 25);
            this.btbigfont.TabIndex = 21;
            this.btbigfont.Text = "…";
            this.btbigfont.Width = 32;
            this.toolTip1.SetToolTip(this.btbigfont, "选择大字体文件");
            this.btbigfont.UseVisualStyleBackColor = false;
            this.btbigfont.Click += new EventHandler(this.btbigfont_Click);
            // 
            // pnlMainArea
            // 
            this.pnlMainArea.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlMainArea.BackColor = Color.Transparent;
            this.pnlMainArea.Controls.Add(this.pnlPipeHeader);
            this.pnlMainArea.Controls.Add(this.listView1);
            this.pnlMainArea.Controls.Add(this.pnlPipeTools);
            this.pnlMainArea.Controls.Add(this.btpredeal);
            this.pnlMainArea.Controls.Add(this.pnlDrawHeader);
            this.pnlMainArea.Controls.Add(this.dataGridView1);
            this.pnlMainArea.Location = new Point(0, 108);
            this.pnlMainArea.Name = "pnlMainArea";
            this.pnlMainArea.Size = new Size(792, 310);
            this.pnlMainArea.TabIndex = 31;
            // 
            // pnlPipeHeader
            // 
            this.pnlPipeHeader.BackColor = Color.FromArgb(52, 73, 94);
            this.pnlPipeHeader.Controls.Add(this.lblPipeList);
            this.pnlPipeHeader.Controls.Add(this.cbselecttype);
            this.pnlPipeHeader.Location = new Point(8, 3);
            this.pnlPipeHeader.Name = "pnlPipeHeader";
            this.pnlPipeHeader.Size = new Size(356, 28);
            this.pnlPipeHeader.TabIndex = 32;
            // 
            // lblPipeList
            // 
            this.lblPipeList.AutoSize = true;
            this.lblPipeList.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.lblPipeList.ForeColor = Color.White;
            this.lblPipeList.Location = new Point(10, 6);
            this.lblPipeList.Name = "lblPipeList";
            this.lblPipeList.Size = new Size(92, 17);
            this.lblPipeList.TabIndex = 0;
            this.lblPipeList.Text = "管道/分支列表";
            // 
            // cbselecttype
            // 
            this.cbselecttype.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbselecttype.FlatStyle = FlatStyle.Flat;
            this.cbselecttype.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbselecttype.FormattingEnabled = true;
            this.cbselecttype.Location = new Point(260, 3);
            this.cbselecttype.Name = "cbselecttype";
            this.cbselecttype.Size = new Size(90, 25);
            this.cbselecttype.TabIndex = 25;
            // 
            // listView1
            // 
            this.listView1.BackColor = Color.White;
            this.listView1.BorderStyle = BorderStyle.FixedSingle;
            this.listView1.Font = new Font("Microsoft YaHei UI", 9F);
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView1.HideSelection = false;
            this.listView1.Location = new Point(8, 31);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(356, 242);
            this.listView1.TabIndex = 7;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // pnlPipeTools
            // 
            this.pnlPipeTools.BackColor = Color.FromArgb(236, 240, 245);
            this.pnlPipeTools.Controls.Add(this.add_bt);
            this.pnlPipeTools.Controls.Add(this.sub_bt);
            this.pnlPipeTools.Controls.Add(this.clear_bt);
            this.pnlPipeTools.Controls.Add(this.up_bt);
            this.pnlPipeTools.Controls.Add(this.down_bt);
            this.pnlPipeTools.Location = new Point(8, 275);
            this.pnlPipeTools.Name = "pnlPipeTools";
            this.pnlPipeTools.Size = new Size(356, 30);
            this.pnlPipeTools.TabIndex = 33;
            // 
            // add_bt
            // 
            this.add_bt.BackColor = Color.FromArgb(39, 174, 96);
            this.add_bt.FlatAppearance.BorderSize = 0;
            this.add_bt.FlatStyle = FlatStyle.Flat;
            this.add_bt.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.add_bt.ForeColor = Color.White;
            this.add_bt.Location = new Point(0, 2);
            this.add_bt.Name = "add_bt";
            this.add_bt.Size = new Size(65, 25);
            this.add_bt.TabIndex = 8;
            this.add_bt.Text = "✚ 添加";
            this.toolTip1.SetToolTip(this.add_bt, "添加选中的管道/分支");
            this.add_bt.UseVisualStyleBackColor = false;
            this.add_bt.Click += new EventHandler(this.add_bt_Click);
            // 
            // sub_bt
            // 
            this.sub_bt.BackColor = Color.FromArgb(231, 76, 60);
            this.sub_bt.FlatAppearance.BorderSize = 0;
            this.sub_bt.FlatStyle = FlatStyle.Flat;
            this.sub_bt.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.sub_bt.ForeColor = Color.White;
            this.sub_bt.Location = new Point(70, 2);
            this.sub_bt.Name = "sub_bt";
            this.sub_bt.Size = new Size(65, 25);
            this.sub_bt.TabIndex = 9;
            this.sub_bt.Text = "✖ 移除";
            this.toolTip1.SetToolTip(this.sub_bt, "移除列表选中项");
            this.sub_bt.UseVisualStyleBackColor = false;
            this.sub_bt.Click += new EventHandler(this.sub_bt_Click);
            // 
            // clear_bt
            // 
            this.clear_bt.BackColor = Color.FromArgb(149, 165, 166);
            this.clear_bt.FlatAppearance.BorderSize = 0;
            this.clear_bt.FlatStyle = FlatStyle.Flat;
            this.clear_bt.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.clear_bt.ForeColor = Color.White;
            this.clear_bt.Location = new Point(140, 2);
            this.clear_bt.Name = "clear_bt";
            this.clear_bt.Size = new Size(65, 25);
            this.clear_bt.TabIndex = 10;
            this.clear_bt.Text = "✕ 清空";
            this.toolTip1.SetToolTip(this.clear_bt, "清空列表");
            this.clear_bt.UseVisualStyleBackColor = false;
            this.clear_bt.Click += new EventHandler(this.clear_bt_Click);
            // 
            // up_bt
            // 
            this.up_bt.BackColor = Color.FromArgb(52, 73, 94);
            this.up_bt.FlatAppearance.BorderSize = 0;
            this.up_bt.FlatStyle = FlatStyle.Flat;
            this.up_bt.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.up_bt.ForeColor = Color.White;
            this.up_bt.Location = new Point(240, 2);
            this.up_bt.Name = "up_bt";
            this.up_bt.Size = new Size(55, 25);
            this.up_bt.TabIndex = 11;
            this.up_bt.Text = "▲ 上移";
            this.toolTip1.SetToolTip(this.up_bt, "上移选中项");
            this.up_bt.UseVisualStyleBackColor = false;
            this.up_bt.Click += new EventHandler(this.up_bt_Click);
            // 
            // down_bt
            // 
            this.down_bt.BackColor = Color.FromArgb(52, 73, 94);
            this.down_bt.FlatAppearance.BorderSize = 0;
            this.down_bt.FlatStyle = FlatStyle.Flat;
            this.down_bt.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.down_bt.ForeColor = Color.White;
            this.down_bt.Location = new Point(300, 2);
            this.down_bt.Name = "down_bt";
            this.down_bt.Size = new Size(55, 25);
            this.down_bt.TabIndex = 12;
            this.down_bt.Text = "▼ 下移";
            this.toolTip1.SetToolTip(this.down_bt, "下移选中项");
            this.down_bt.UseVisualStyleBackColor = false;
            this.down_bt.Click += new EventHandler(this.down_bt_Click);
            // 
            // btpredeal
            // 
            this.btpredeal.BackColor = Color.FromArgb(41, 128, 185);
            this.btpredeal.FlatAppearance.BorderSize = 0;
            this.btpredeal.FlatStyle = FlatStyle.Flat;
            this.btpredeal.Font = new Font("Microsoft YaHei UI", 14F, FontStyle.Bold);
            this.btpredeal.ForeColor = Color.White;
            this.btpredeal.Location = new Point(367, 145);
            this.btpredeal.Name = "btpredeal";
            this.btpredeal.Size = new Size(30, 55);
            this.btpredeal.TabIndex = 13;
            this.btpredeal.Text = "▷";
            this.toolTip1.SetToolTip(this.btpredeal, "预处理生成ISO图纸");
            this.btpredeal.UseVisualStyleBackColor = false;
            this.btpredeal.Click += new EventHandler(this.btpredeal_Click);
            // 
            // pnlDrawHeader
            // 
            this.pnlDrawHeader.BackColor = Color.FromArgb(52, 73, 94);
            this.pnlDrawHeader.Controls.Add(this.lblDrawList);
            this.pnlDrawHeader.Location = new Point(405, 3);
            this.pnlDrawHeader.Name = "pnlDrawHeader";
            this.pnlDrawHeader.Size = new Size(380, 28);
            this.pnlDrawHeader.TabIndex = 34;
            // 
            // lblDrawList
            // 
            this.lblDrawList.AutoSize = true;
            this.lblDrawList.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.lblDrawList.ForeColor = Color.White;
            this.lblDrawList.Location = new Point(10, 6);
            this.lblDrawList.Name = "lblDrawList";
            this.lblDrawList.Size = new Size(56, 17);
            this.lblDrawList.TabIndex = 0;
            this.lblDrawList.Text = "图纸清单";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(52, 73, 94);
            dataGridViewCellStyle1.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            dataGridViewCellStyle1.ForeColor = Color.White;
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(41, 128, 185);
            dataGridViewCellStyle1.SelectionForeColor = Color.White;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeight = 32;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.图号, this.图名 });
            this.dataGridView1.ContextMenuStrip = this.tsmiExportExcel;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Microsoft YaHei UI", 9F);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(44, 62, 80);
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(236, 240, 245);
            dataGridViewCellStyle2.SelectionForeColor = Color.FromArgb(44, 62, 80);
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = Color.FromArgb(220, 225, 230);
            this.dataGridView1.Location = new Point(405, 31);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = Color.White;
            dataGridViewCellStyle3.Font = new Font("Microsoft YaHei UI", 9F);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(44, 62, 80);
            dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(41, 128, 185);
            dataGridViewCellStyle3.SelectionForeColor = Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 28;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(380, 242);
            this.dataGridView1.TabIndex = 14;
            // 
            // 图号
            // 
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.图号.DefaultCellStyle = dataGridViewCellStyle4;
            this.图号.HeaderText = "图号";
            this.图号.Name = "图号";
            this.图号.ReadOnly = true;
            // 
            // 图名
            // 
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.图名.DefaultCellStyle = dataGridViewCellStyle5;
            this.图名.HeaderText = "图名";
            this.图名.Name = "图名";
            this.图名.ReadOnly = true;
            // 
            // tsmiExportExcel
            // 
            this.tsmiExportExcel.Font = new Font("Microsoft YaHei UI", 9F);
            this.tsmiExportExcel.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItem1 });
            this.tsmiExportExcel.Name = "tsmiExportExcel";
            this.tsmiExportExcel.Size = new Size(142, 26);
            this.tsmiExportExcel.Click += new EventHandler(this.tsmiExportExcel_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(141, 22);
            this.toolStripMenuItem1.Text = "导出到Excel";
            // 
            // pnlBottomBar
            // 
            this.pnlBottomBar.BackColor = Color.White;
            this.pnlBottomBar.Controls.Add(this.label6);
            this.pnlBottomBar.Controls.Add(this.txtdrawcount);
            this.pnlBottomBar.Controls.Add(this.cbmerge);
            this.pnlBottomBar.Controls.Add(this.cbadaptive);
            this.pnlBottomBar.Controls.Add(this.btopiso);
            this.pnlBottomBar.Controls.Add(this.btpdf);
            this.pnlBottomBar.Dock = DockStyle.Bottom;
            this.pnlBottomBar.Location = new Point(0, 420);
            this.pnlBottomBar.Name = "pnlBottomBar";
            this.pnlBottomBar.Size = new Size(792, 46);
            this.pnlBottomBar.TabIndex = 32;
            // 
            // cbmerge
            // 
            this.cbmerge.AutoSize = true;
            this.cbmerge.Checked = true;
            this.cbmerge.CheckState = CheckState.Checked;
            this.cbmerge.FlatStyle = FlatStyle.Flat;
            this.cbmerge.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbmerge.ForeColor = Color.FromArgb(44, 62, 80);
            this.cbmerge.Location = new Point(12, 13);
            this.cbmerge.Name = "cbmerge";
            this.cbmerge.Size = new Size(108, 21);
            this.cbmerge.TabIndex = 22;
            this.cbmerge.Text = "合并为单张DXF";
            this.cbmerge.UseVisualStyleBackColor = true;
            this.cbmerge.CheckedChanged += new EventHandler(this.cbmerge_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Microsoft YaHei UI", 9F);
            this.label6.ForeColor = Color.FromArgb(44, 62, 80);
            this.label6.Location = new Point(130, 15);
            this.label6.Name = "label6";
            this.label6.Size = new Size(80, 17);
            this.label6.TabIndex = 23;
            this.label6.Text = "每行列数:";
            // 
            // txtdrawcount
            // 
            this.txtdrawcount.BorderStyle = BorderStyle.FixedSingle;
            this.txtdrawcount.Font = new Font("Microsoft YaHei UI", 9F);
            this.txtdrawcount.Location = new Point(210, 12);
            this.txtdrawcount.Name = "txtdrawcount";
            this.txtdrawcount.Size = new Size(45, 23);
            this.txtdrawcount.TabIndex = 24;
            this.txtdrawcount.Text = "8";
            this.txtdrawcount.TextAlign = HorizontalAlignment.Center;
            // 
            // cbadaptive
            // 
            this.cbadaptive.AutoSize = true;
            this.cbadaptive.FlatStyle = FlatStyle.Flat;
            this.cbadaptive.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbadaptive.ForeColor = Color.FromArgb(44, 62, 80);
            this.cbadaptive.Location = new Point(275, 13);
            this.cbadaptive.Name = "cbadaptive";
            this.cbadaptive.Size = new Size(96, 21);
            this.cbadaptive.TabIndex = 26;
            this.cbadaptive.Text = "自适应图框";
            this.cbadaptive.UseVisualStyleBackColor = true;
            // 
            // btopiso
            // 
            this.btopiso.BackColor = Color.FromArgb(39, 174, 96);
            this.btopiso.FlatAppearance.BorderSize = 0;
            this.btopiso.FlatStyle = FlatStyle.Flat;
            this.btopiso.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Bold);
            this.btopiso.ForeColor = Color.White;
            this.btopiso.Location = new Point(562, 8);
            this.btopiso.Name = "btopiso";
            this.btopiso.Size = new Size(110, 30);
            this.btopiso.TabIndex = 6;
            this.btopiso.Text = "⚙ 生成 DXF";
            this.toolTip1.SetToolTip(this.btopiso, "生成带图框的ISO图纸");
            this.btopiso.UseVisualStyleBackColor = false;
            this.btopiso.Click += new EventHandler(this.btnGenerate_Click);
            // 
            // btpdf
            // 
            this.btpdf.BackColor = Color.FromArgb(192, 57, 43);
            this.btpdf.FlatAppearance.BorderSize = 0;
            this.btpdf.FlatStyle = FlatStyle.Flat;
            this.btpdf.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Bold);
            this.btpdf.ForeColor = Color.White;
            this.btpdf.Location = new Point(678, 8);
            this.btpdf.Name = "btpdf";
            this.btpdf.Size = new Size(110, 30);
            this.btpdf.TabIndex = 27;
            this.btpdf.Text = "◈ 导出 PDF";
            this.toolTip1.SetToolTip(this.btpdf, "导出图纸为PDF文件");
            this.btpdf.UseVisualStyleBackColor = false;
            this.btpdf.Click += new EventHandler(this.btnExportPDF_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = Color.FromArgb(236, 240, 245);
            this.tabPage2.Controls.Add(this.panel1);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Font = new Font("Microsoft YaHei UI", 9F);
            this.tabPage2.Location = new Point(4, 40);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(792, 466);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "  属性配置  ";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.radioButton1);
            this.panel1.Controls.Add(this.radioButton2);
            this.panel1.Controls.Add(this.allShowButton);
            this.panel1.Location = new Point(8, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(776, 42);
            this.panel1.TabIndex = 4;
            this.panel1.Visible = true;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = false;
            this.radioButton1.FlatStyle = FlatStyle.Flat;
            this.radioButton1.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Bold);
            this.radioButton1.ForeColor = Color.FromArgb(44, 62, 80);
            this.radioButton1.Location = new Point(16, 10);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new Size(87, 22);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.TabStop = false;
            this.radioButton1.Text = "默认属性";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.Visible = false;
            this.radioButton1.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Checked = true;
            this.radioButton2.FlatStyle = FlatStyle.Flat;
            this.radioButton2.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Bold);
            this.radioButton2.ForeColor = Color.FromArgb(44, 62, 80);
            this.radioButton2.Location = new Point(16, 10);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new Size(117, 22);
            this.radioButton2.TabIndex = 2;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "自动识别图框";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
            // 
            // allShowButton
            // 
            this.allShowButton.BackColor = Color.FromArgb(52, 73, 94);
            this.allShowButton.FlatAppearance.BorderSize = 0;
            this.allShowButton.FlatStyle = FlatStyle.Flat;
            this.allShowButton.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.allShowButton.ForeColor = Color.White;
            this.allShowButton.Location = new Point(680, 9);
            this.allShowButton.Name = "allShowButton";
            this.allShowButton.Size = new Size(80, 25);
            this.allShowButton.TabIndex = 3;
            this.allShowButton.Text = "显示全部";
            this.allShowButton.UseVisualStyleBackColor = false;
            this.allShowButton.Click += new EventHandler(this.allShowButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.White;
            this.groupBox1.Controls.Add(this.tbywzx);
            this.groupBox1.Controls.Add(this.subitem_bt);
            this.groupBox1.Controls.Add(this.tbywxm);
            this.groupBox1.Controls.Add(this.tbzwxm);
            this.groupBox1.Controls.Add(this.tbthqz);
            this.groupBox1.Controls.Add(this.tbqsxh);
            this.groupBox1.Controls.Add(this.label23);
            this.groupBox1.Controls.Add(this.label24);
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.cbzwzx);
            this.groupBox1.Controls.Add(this.label22);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.tbbb);
            this.groupBox1.Controls.Add(this.tbrq);
            this.groupBox1.Controls.Add(this.tbbl);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.cbzt);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.cbsj);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.cbjd);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.cbjh);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.cbsh);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.cbzcs);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.cbsd);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cbxs);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.cbzy);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Font = new Font("Microsoft YaHei UI", 9F);
            this.groupBox1.ForeColor = Color.FromArgb(44, 62, 80);
            this.groupBox1.Location = new Point(8, 54);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(776, 402);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "图框属性设置";
            this.groupBox1.Visible = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Microsoft YaHei UI", 9F);
            this.label8.ForeColor = Color.FromArgb(44, 62, 80);
            this.label8.Location = new Point(20, 32);
            this.label8.Name = "label8";
            this.label8.Size = new Size(44, 17);
            this.label8.TabIndex = 10;
            this.label8.Text = "专业:";
            // 
            // cbzy
            // 
            this.cbzy.FlatStyle = FlatStyle.Flat;
            this.cbzy.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbzy.FormattingEnabled = true;
            this.cbzy.Location = new Point(70, 29);
            this.cbzy.Name = "cbzy";
            this.cbzy.Size = new Size(240, 25);
            this.cbzy.TabIndex = 11;
            this.cbzy.SelectedIndexChanged += new EventHandler(this.Cbzy_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Microsoft YaHei UI", 9F);
            this.label9.ForeColor = Color.FromArgb(44, 62, 80);
            this.label9.Location = new Point(420, 32);
            this.label9.Name = "label9";
            this.label9.Size = new Size(44, 17);
            this.label9.TabIndex = 12;
            this.label9.Text = "项师:";
            // 
            // cbxs
            // 
            this.cbxs.FlatStyle = FlatStyle.Flat;
            this.cbxs.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbxs.FormattingEnabled = true;
            this.cbxs.Location = new Point(470, 29);
            this.cbxs.Name = "cbxs";
            this.cbxs.Size = new Size(240, 25);
            this.cbxs.TabIndex = 13;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Microsoft YaHei UI", 9F);
            this.label7.ForeColor = Color.FromArgb(44, 62, 80);
            this.label7.Location = new Point(20, 70);
            this.label7.Name = "label7";
            this.label7.Size = new Size(44, 17);
            this.label7.TabIndex = 14;
            this.label7.Text = "审定:";
            // 
            // cbsd
            // 
            this.cbsd.FlatStyle = FlatStyle.Flat;
            this.cbsd.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbsd.FormattingEnabled = true;
            this.cbsd.Location = new Point(70, 67);
            this.cbsd.Name = "cbsd";
            this.cbsd.Size = new Size(240, 25);
            this.cbsd.TabIndex = 15;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft YaHei UI", 9F);
            this.label10.ForeColor = Color.FromArgb(44, 62, 80);
            this.label10.Location = new Point(408, 70);
            this.label10.Name = "label10";
            this.label10.Size = new Size(56, 17);
            this.label10.TabIndex = 16;
            this.label10.Text = "注册师:";
            // 
            // cbzcs
            // 
            this.cbzcs.FlatStyle = FlatStyle.Flat;
            this.cbzcs.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbzcs.FormattingEnabled = true;
            this.cbzcs.Location = new Point(470, 67);
            this.cbzcs.Name = "cbzcs";
            this.cbzcs.Size = new Size(240, 25);
            this.cbzcs.TabIndex = 17;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new Font("Microsoft YaHei UI", 9F);
            this.label12.ForeColor = Color.FromArgb(44, 62, 80);
            this.label12.Location = new Point(20, 108);
            this.label12.Name = "label12";
            this.label12.Size = new Size(44, 17);
            this.label12.TabIndex = 18;
            this.label12.Text = "审核:";
            // 
            // cbsh
            // 
            this.cbsh.FlatStyle = FlatStyle.Flat;
            this.cbsh.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbsh.FormattingEnabled = true;
            this.cbsh.Location = new Point(70, 105);
            this.cbsh.Name = "cbsh";
            this.cbsh.Size = new Size(240, 25);
            this.cbsh.TabIndex = 19;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Microsoft YaHei UI", 9F);
            this.label11.ForeColor = Color.FromArgb(44, 62, 80);
            this.label11.Location = new Point(420, 108);
            this.label11.Name = "label11";
            this.label11.Size = new Size(44, 17);
            this.label11.TabIndex = 20;
            this.label11.Text = "比例:";
            // 
            // tbbl
            // 
            this.tbbl.BorderStyle = BorderStyle.FixedSingle;
            this.tbbl.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbbl.Location = new Point(470, 105);
            this.tbbl.Name = "tbbl";
            this.tbbl.Size = new Size(240, 23);
            this.tbbl.TabIndex = 34;
            this.tbbl.Text = "1:100";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new Font("Microsoft YaHei UI", 9F);
            this.label14.ForeColor = Color.FromArgb(44, 62, 80);
            this.label14.Location = new Point(20, 146);
            this.label14.Name = "label14";
            this.label14.Size = new Size(44, 17);
            this.label14.TabIndex = 22;
            this.label14.Text = "校核:";
            // 
            // cbjh
            // 
            this.cbjh.FlatStyle = FlatStyle.Flat;
            this.cbjh.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbjh.FormattingEnabled = true;
            this.cbjh.Location = new Point(70, 143);
            this.cbjh.Name = "cbjh";
            this.cbjh.Size = new Size(240, 25);
            this.cbjh.TabIndex = 23;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new Font("Microsoft YaHei UI", 9F);
            this.label13.ForeColor = Color.FromArgb(44, 62, 80);
            this.label13.Location = new Point(420, 146);
            this.label13.Name = "label13";
            this.label13.Size = new Size(44, 17);
            this.label13.TabIndex = 24;
            this.label13.Text = "阶段:";
            // 
            // cbjd
            // 
            this.cbjd.FlatStyle = FlatStyle.Flat;
            this.cbjd.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbjd.FormattingEnabled = true;
            this.cbjd.Location = new Point(470, 143);
            this.cbjd.Name = "cbjd";
            this.cbjd.Size = new Size(240, 25);
            this.cbjd.TabIndex = 25;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new Font("Microsoft YaHei UI", 9F);
            this.label16.ForeColor = Color.FromArgb(44, 62, 80);
            this.label16.Location = new Point(20, 184);
            this.label16.Name = "label16";
            this.label16.Size = new Size(44, 17);
            this.label16.TabIndex = 26;
            this.label16.Text = "设计:";
            // 
            // cbsj
            // 
            this.cbsj.FlatStyle = FlatStyle.Flat;
            this.cbsj.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbsj.FormattingEnabled = true;
            this.cbsj.Location = new Point(70, 181);
            this.cbsj.Name = "cbsj";
            this.cbsj.Size = new Size(240, 25);
            this.cbsj.TabIndex = 27;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new Font("Microsoft YaHei UI", 9F);
            this.label15.ForeColor = Color.FromArgb(44, 62, 80);
            this.label15.Location = new Point(420, 184);
            this.label15.Name = "label15";
            this.label15.Size = new Size(44, 17);
            this.label15.TabIndex = 28;
            this.label15.Text = "日期:";
            // 
            // tbrq
            // 
            this.tbrq.BorderStyle = BorderStyle.FixedSingle;
            this.tbrq.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbrq.Location = new Point(470, 181);
            this.tbrq.Name = "tbrq";
            this.tbrq.Size = new Size(240, 23);
            this.tbrq.TabIndex = 35;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new Font("Microsoft YaHei UI", 9F);
            this.label18.ForeColor = Color.FromArgb(44, 62, 80);
            this.label18.Location = new Point(20, 222);
            this.label18.Name = "label18";
            this.label18.Size = new Size(44, 17);
            this.label18.TabIndex = 30;
            this.label18.Text = "制图:";
            // 
            // cbzt
            // 
            this.cbzt.FlatStyle = FlatStyle.Flat;
            this.cbzt.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbzt.FormattingEnabled = true;
            this.cbzt.Location = new Point(70, 219);
            this.cbzt.Name = "cbzt";
            this.cbzt.Size = new Size(240, 25);
            this.cbzt.TabIndex = 31;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new Font("Microsoft YaHei UI", 9F);
            this.label17.ForeColor = Color.FromArgb(44, 62, 80);
            this.label17.Location = new Point(420, 222);
            this.label17.Name = "label17";
            this.label17.Size = new Size(44, 17);
            this.label17.TabIndex = 32;
            this.label17.Text = "版本:";
            // 
            // tbbb
            // 
            this.tbbb.BorderStyle = BorderStyle.FixedSingle;
            this.tbbb.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbbb.Location = new Point(470, 219);
            this.tbbb.Name = "tbbb";
            this.tbbb.Size = new Size(240, 23);
            this.tbbb.TabIndex = 36;
            this.tbbb.Text = "0";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new Font("Microsoft YaHei UI", 9F);
            this.label19.ForeColor = Color.FromArgb(44, 62, 80);
            this.label19.Location = new Point(20, 260);
            this.label19.Name = "label19";
            this.label19.Size = new Size(68, 17);
            this.label19.TabIndex = 37;
            this.label19.Text = "中文项目:";
            // 
            // tbzwxm
            // 
            this.tbzwxm.BorderStyle = BorderStyle.FixedSingle;
            this.tbzwxm.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbzwxm.Location = new Point(96, 257);
            this.tbzwxm.Name = "tbzwxm";
            this.tbzwxm.Size = new Size(230, 23);
            this.tbzwxm.TabIndex = 50;
            this.tbzwxm.Text = "XXX 垃圾发电项目";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new Font("Microsoft YaHei UI", 9F);
            this.label20.ForeColor = Color.FromArgb(44, 62, 80);
            this.label20.Location = new Point(410, 260);
            this.label20.Name = "label20";
            this.label20.Size = new Size(68, 17);
            this.label20.TabIndex = 39;
            this.label20.Text = "英文项目:";
            // 
            // tbywxm
            // 
            this.tbywxm.BorderStyle = BorderStyle.FixedSingle;
            this.tbywxm.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbywxm.Location = new Point(480, 257);
            this.tbywxm.Name = "tbywxm";
            this.tbywxm.Size = new Size(230, 23);
            this.tbywxm.TabIndex = 51;
            this.tbywxm.Text = "XXXXXX PROJECT";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Font = new Font("Microsoft YaHei UI", 9F);
            this.label22.ForeColor = Color.FromArgb(44, 62, 80);
            this.label22.Location = new Point(20, 298);
            this.label22.Name = "label22";
            this.label22.Size = new Size(68, 17);
            this.label22.TabIndex = 41;
            this.label22.Text = "中文子项:";
            // 
            // cbzwzx
            // 
            this.cbzwzx.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbzwzx.FlatStyle = FlatStyle.Flat;
            this.cbzwzx.Font = new Font("Microsoft YaHei UI", 9F);
            this.cbzwzx.FormattingEnabled = true;
            this.cbzwzx.Location = new Point(96, 295);
            this.cbzwzx.Name = "cbzwzx";
            this.cbzwzx.Size = new Size(200, 25);
            this.cbzwzx.TabIndex = 42;
            this.cbzwzx.SelectedIndexChanged += new EventHandler(this.cbzwzx_SelectedIndexChanged);
            // 
            // subitem_bt
            // 
            this.subitem_bt.BackColor = Color.FromArgb(52, 73, 94);
            this.subitem_bt.FlatAppearance.BorderSize = 0;
            this.subitem_bt.FlatStyle = FlatStyle.Flat;
            this.subitem_bt.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            this.subitem_bt.ForeColor = Color.White;
            this.subitem_bt.Location = new Point(302, 295);
            this.subitem_bt.Name = "subitem_bt";
            this.subitem_bt.Size = new Size(28, 25);
            this.subitem_bt.TabIndex = 52;
            this.subitem_bt.Text = "…";
            this.subitem_bt.Width = 32;
            this.subitem_bt.UseVisualStyleBackColor = false;
            this.subitem_bt.Click += new EventHandler(this.subitem_bt_Click);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new Font("Microsoft YaHei UI", 9F);
            this.label21.ForeColor = Color.FromArgb(44, 62, 80);
            this.label21.Location = new Point(410, 298);
            this.label21.Name = "label21";
            this.label21.Size = new Size(68, 17);
            this.label21.TabIndex = 43;
            this.label21.Text = "英文子项:";
            // 
            // tbywzx
            // 
            this.tbywzx.BorderStyle = BorderStyle.FixedSingle;
            this.tbywzx.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbywzx.Location = new Point(480, 295);
            this.tbywzx.Name = "tbywzx";
            this.tbywzx.ReadOnly = true;
            this.tbywzx.Size = new Size(230, 23);
            this.tbywzx.TabIndex = 53;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new Font("Microsoft YaHei UI", 9F);
            this.label24.ForeColor = Color.FromArgb(44, 62, 80);
            this.label24.Location = new Point(20, 340);
            this.label24.Name = "label24";
            this.label24.Size = new Size(68, 17);
            this.label24.TabIndex = 45;
            this.label24.Text = "图号前缀:";
            // 
            // tbthqz
            // 
            this.tbthqz.BorderStyle = BorderStyle.FixedSingle;
            this.tbthqz.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbthqz.Location = new Point(96, 337);
            this.tbthqz.Name = "tbthqz";
            this.tbthqz.ReadOnly = true;
            this.tbthqz.Size = new Size(230, 23);
            this.tbthqz.TabIndex = 49;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Font = new Font("Microsoft YaHei UI", 9F);
            this.label23.ForeColor = Color.FromArgb(44, 62, 80);
            this.label23.Location = new Point(410, 340);
            this.label23.Name = "label23";
            this.label23.Size = new Size(68, 17);
            this.label23.TabIndex = 47;
            this.label23.Text = "起始序号:";
            // 
            // tbqsxh
            // 
            this.tbqsxh.BorderStyle = BorderStyle.FixedSingle;
            this.tbqsxh.Font = new Font("Microsoft YaHei UI", 9F);
            this.tbqsxh.Location = new Point(480, 337);
            this.tbqsxh.Name = "tbqsxh";
            this.tbqsxh.Size = new Size(230, 23);
            this.tbqsxh.TabIndex = 48;
            this.tbqsxh.Text = "1";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.ReshowDelay = 100;
            // 
            // IsoDxfWithFrameForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(236, 240, 245);
            this.ClientSize = new Size(800, 510);
            this.Controls.Add(this.tabControl1);
            this.Font = new Font("Microsoft YaHei UI", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(816, 549);
            this.MinimumSize = new Size(816, 549);
            this.Name = "IsoDxfWithFrameForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ISO智能出图";
            this.Closed += new EventHandler(this.MainForm_Closed);
            this.Load += new EventHandler(this.MainForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.pnlTopBar.ResumeLayout(false);
            this.pnlTopBar.PerformLayout();
            this.pnlMainArea.ResumeLayout(false);
            this.pnlPipeHeader.ResumeLayout(false);
            this.pnlPipeHeader.PerformLayout();
            this.pnlPipeTools.ResumeLayout(false);
            this.pnlDrawHeader.ResumeLayout(false);
            this.pnlDrawHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tsmiExportExcel.ResumeLayout(false);
            this.pnlBottomBar.ResumeLayout(false);
            this.pnlBottomBar.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// InitializeComponent does not create it. It stays null until CreateAutoComboControls
        /// builds it, which is why callers test it for null.
        /// </summary>
        private GroupBox groupBox2;
        /// <summary>
        /// Owns only toolTip1 and the context menu strip; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TextBox txtOutput;
        private Button btdxfframe;
        private Button btoutput;
        private Label label1;
        private Label label2;
        private Button btopiso;
        private Label label3;
        private Button btisotemp;
        /// <summary>
        /// DropDownList style, so only names in the dictionary snapshot can be chosen.
        /// </summary>
        private ComboBox isotemp_cb;
        /// <summary>
        /// Same style as isotemp_cb. Its text is the key that SetAutoAttri resolves to a frame
        /// path.
        /// </summary>
        private ComboBox framedxf_cb;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        /// <summary>
        /// Each item's Text is a PDMS element name, and the item order is the numbering order.
        /// </summary>
        private ListView listView1;
        private Button add_bt;
        private Button clear_bt;
        private Button sub_bt;
        private Button down_bt;
        private Button up_bt;
        private Button btpredeal;
        /// <summary>
        /// Read-only. ExecutePreDeal fills it with one row per sheet, and its context menu exports
        /// it as CSV.
        /// </summary>
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn 图号;
        private DataGridViewTextBoxColumn 图名;
        /// <summary>
        /// The designer's title-block fields. Init and every radio change hide it again.
        /// </summary>
        private GroupBox groupBox1;
        private Button btfont;
        /// <summary>
        /// Read-only; it holds a full path and is set only through SetControlSelectItem.
        /// </summary>
        private TextBox txtfont;
        private Label label4;
        private Button btbigfont;
        private TextBox txtbigfont;
        private Label label5;
        private CheckBox cbmerge;
        private ToolTip toolTip1;
        private TextBox txtdrawcount;
        private Label label6;
        /// <summary>
        /// DropDownList holding the two entries the constructor adds.
        /// </summary>
        private ComboBox cbselecttype;
        private ComboBox cbxs;
        private Label label9;
        /// <summary>
        /// Default DropDown style, so a major can also be typed; refiltering is driven by
        /// SelectedIndexChanged.
        /// </summary>
        private ComboBox cbzy;
        private Label label8;
        private Label label11;
        private ComboBox cbsh;
        private Label label12;
        private ComboBox cbzcs;
        private Label label10;
        private ComboBox cbsd;
        private Label label7;
        private TextBox tbbb;
        private TextBox tbrq;
        private TextBox tbbl;
        private Label label17;
        private ComboBox cbzt;
        private Label label18;
        private Label label15;
        private ComboBox cbsj;
        private Label label16;
        private ComboBox cbjd;
        private Label label13;
        private ComboBox cbjh;
        private Label label14;
        private Label label19;
        private Label label23;
        private Label label24;
        private Label label21;
        /// <summary>
        /// DropDownList style; InitUnionZWZX fills its list from SubItemData.
        /// </summary>
        private ComboBox cbzwzx;
        private Label label22;
        private Label label20;
        /// <summary>
        /// Read-only; SetUnionZWZX writes the selected subitem's drawing prefix here.
        /// </summary>
        private TextBox tbthqz;
        private TextBox tbqsxh;
        private TextBox tbywxm;
        private TextBox tbzwxm;
        private ContextMenuStrip tsmiExportExcel;
        private ToolStripMenuItem toolStripMenuItem1;
        /// <summary>
        /// Only stored in the saved JSON, as M_IsAdaptive.
        /// </summary>
        private CheckBox cbadaptive;
        /// <summary>
        /// Starts checked, and with radioButton1 hidden it is the only visible choice.
        /// </summary>
        private RadioButton radioButton2;
        private RadioButton radioButton1;
        private Button allShowButton;
        private Panel panel1;
        private Button btpdf;
        private Button subitem_bt;
        /// <summary>
        /// Read-only; SetUnionZWZX writes the selected subitem's English name here.
        /// </summary>
        private TextBox tbywzx;
        private Panel pnlTopBar;
        private Panel pnlMainArea;
        private Panel pnlPipeHeader;
        private Label lblPipeList;
        private Panel pnlPipeTools;
        private Panel pnlDrawHeader;
        private Label lblDrawList;
        private Panel pnlBottomBar;
    }
}
