/*
 * Supports the ISO export with three helpers. CheckListIsChange remembers a ListView's item texts,
 * plus an option file, drawing number and start number, at the last save, and reports whether any
 * of them differ now. FindIsoTemp takes a project code from an input string and makes a
 * per-project folder under the user's temp directory. It copies the project's standard templates
 * there from the shared template location, then copies the chosen ISO files beside them and
 * returns name-to-path maps; it also lists frame files kept in a frames folder next to the
 * assembly. ReadFrameAttri loads a frame DXF with netDxf and collects its attribute tags with
 * their default values.
 */
using Aveva.Pdms.Database;
using Aveva.Pdms.Utilities.CommandLine;
using netDxf;
using netDxf.Blocks;
using netDxf.Collections;
using netDxf.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using TextBox = System.Windows.Forms.TextBox;

namespace RenvoZo.ThermalMachinery.ExportISO.Utilities
{
    // ListView项状态跟踪类
    public class CheckListIsChange //检查已选文件栏中文件内容是否是最近一次保存的
    {
        // 存储上一次保存的列表状态
        public string lastOptionFile { get; set;}
        public string lastDrawNum { get; set;  }
        public int lastStartNum { get; set;}
        private List<string> lastLvSavedState = new List<string>();

        public CheckListIsChange() 
        {
            
        }
           
            
        // 判断列表是否发生变化（核心：添加前/保存时校验）
        public bool JudgeIsChanged(ListView.ListViewItemCollection items,string optionFile,string drawNum,int startNum) 
        {
            
            // Reports no change only when the item texts match in the same order and all three
            // scalar values equal the last saved ones. Order counts: saved a,b against current b,a
            // is a change. Before any save the stored state is an empty list, null strings and 0,
            // so an empty list with a null option file, a null drawing number and start 0 counts
            // as unchanged.
            if (!IsListItemChanged(items)&& lastOptionFile== optionFile && lastDrawNum==drawNum && lastStartNum==startNum) 
            {
                return false;
            }
            else 
            {
                return true;
            }
        }

        // 执行保存，更新最近保存状态
        public void SaveData(ListView.ListViewItemCollection items, string optionFile, string drawNum, int startNum) 
        {
           
            // Null items leave the previous item list in place, but the three scalar values below
            // are still overwritten.
            SaveListItemState(items);
            lastOptionFile = optionFile;
            lastDrawNum = drawNum;
            lastStartNum = startNum;
        }

        // 核心检测方法：判断当前项是否为保存前的项
        public bool IsListItemChanged(ListView.ListViewItemCollection items)
        {
            // 空值保护
            if (items == null)
                return true;

            // 计算当前项的状态值（顺序+文本）
            var currentItemState = items.Cast<ListViewItem>().Select(item => item.Text).ToList();

            // 对比状态，判断是否变化
            return lastLvSavedState == null
                   || currentItemState == null
                   || !currentItemState.SequenceEqual(lastLvSavedState);
        }


        // 保存当前项状态（执行保存后调用）
        private void SaveListItemState(ListView.ListViewItemCollection items)
        {
            // Returning here keeps the last saved texts, so a later JudgeIsChanged still compares
            // against them.
            if (items == null)
                return;

            // 保存当前项的文本值
            lastLvSavedState = items.Cast<ListViewItem>().Select(item => item.Text).ToList();
        }
    } 


    /// <summary>
    /// Construct it before calling the other methods. The constructor sets ProjectName and creates
    /// IsoTempPath, which FindIsoTemplate and ModifyIsoFileSaveDic both use as their copy target.
    /// </summary>
    public class FindIsoTemp
    {
        public string IsoTempPath { get; set; }
        public string ProjectName { get; set; }

        /// <summary>
        /// Root of the shared template location. FindIsoTemplate looks for a subfolder named after
        /// ProjectName beneath it.
        /// </summary>
        string servicePath = AddinConfig.IsoTemplateShare;
        //正则表达式（核心：匹配目标字符串）
        private readonly Regex ProjectRegex = new Regex(@"(FA\d+)", RegexOptions.Compiled);
        /// <summary>
        /// Field initializers run before this body, so ProjectRegex is ready when
        /// ExtractProjectCode is called here. When no code is found, the literal folder name
        /// ProjectName is used, so all such inputs share one temp folder.
        /// </summary>
        public FindIsoTemp(string input)
        {
            ProjectName = ExtractProjectCode(input);
            if (string.IsNullOrEmpty(ProjectName))
            { 
                RenvaZa.Log.LogHelper.Info("没有找到ProjectName！");
                ProjectName = "ProjectName";
            }
            IsoTempPath = "";
            string tempDir = Path.GetTempPath();
            // For example, code FA123 gives the user temp folder plus Pdms_IsoDxfTemplate\FA123.
            IsoTempPath =Path.Combine(tempDir,@"Pdms_IsoDxfTemplate\" + ProjectName);

            if (!Directory.Exists(IsoTempPath))
            {
                Directory.CreateDirectory(IsoTempPath);
            }
            // Logged whether or not the folder already existed.
            RenvaZa.Log.LogHelper.Info("再创建该目录：" + IsoTempPath + "！");
            
        }

        /// <summary>
        /// 从任意格式输入字符串中提取第一个符合FA+数字格式的ProjectCode
        /// </summary>
        /// <param name="input">原始输入 string</param>
        /// <returns>匹配到的目标字符串，未匹配到返回空 string</returns>
        public string ExtractProjectCode(string input)
        {
            // 空值保护
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            // Finds the first FA followed by one or more digits anywhere in the input,
            // case-sensitively. For example, abc_FA1024_v2 yields FA1024, while fa1024 or a bare
            // FA yields an empty string.
            try
            {
                // 1. 使用正则匹配（.NET 4.0兼容，编译后的正则提升性能）
                Match match = ProjectRegex.Match(input);
                // 2. 匹配成功则返回核心索引（第一个分组）；匹配失败返回空 string
                return match.Success ? match.Groups[1].Value :string.Empty;
            }
            catch (Exception ex)
            {
                // 捕获正则解析异常，避免程序崩溃
                RenvaZa.Log.LogHelper.Error("ExtractProjectCode()函数出错：",ex);
                return string.Empty;
            }
        }

        //复制模板文件到该目录下,添加并返回字典，数据为要生成的iso文件名  要保存到的路径
        public Dictionary<string, string> ModifyIsoFileSaveDic(Dictionary<string, string> dic_IsoFileNameToPaths)
        {
            // Starts from the template copies. An ISO file with the same name as a template
            // replaces that entry's path, and templates without a counterpart stay in the result.
            Dictionary<string, string>dic_Output= FindIsoTemplate();

            foreach (var Filename in dic_IsoFileNameToPaths.Keys.ToList())
            {
                string path = dic_IsoFileNameToPaths[Filename];
                string SavePath = Path.Combine(IsoTempPath, Filename);
                 
                // Entries whose source file does not exist are left out of the result, unless a
                // template of the same name already put that name there.
                if (File.Exists(path))
                {
                    // A source already at the target path, compared case-insensitively as Windows
                    // paths are, is not copied onto itself; only its entry is recorded.
                    if (!string.Equals(path, SavePath, StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // 确保目标目录存在
                            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
                            // Overwrites an earlier copy with the same name. Creating the
                            // directory first matters when a key contains a subfolder that may not
                            // exist yet.
                            File.Copy(path, SavePath, true);
                            
                            if (dic_Output.ContainsKey(Filename))
                            {
                                // 如果 m_IsoFileNameToPaths 中已经存在该文件名，则直接修改路径
                                dic_Output[Filename] = SavePath;
                                
                            }
                            else
                            {
                                // 如果 m_IsoFileNameToPaths 中不存在该文件名，则直接添加
                                dic_Output.Add(Filename, SavePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // After a failed copy the name is not added, though a template entry
                            // with that name keeps pointing at the template copy.
                            RenvaZa.Log.LogHelper.Error("复制文件出错！", ex);
                            continue;
                        }
                    }
                    else 
                    {
                        if (dic_Output.ContainsKey(Filename))
                        {
                            // 如果 m_IsoFileNameToPaths 中已经存在该文件名，则直接修改路径
                            dic_Output[Filename] = SavePath;
                        }
                        else
                        {
                            // 如果 m_IsoFileNameToPaths 中不存在该文件名，则直接添加
                            dic_Output.Add(Filename, SavePath);
                        }
                    }
                    
                }
            }

            return dic_Output;
        }

        //根据项目名从pdms服务器上找到规定的模板文件，文件名集合
        public Dictionary<string, string> FindIsoTemplate()
        {
            Dictionary<string, string> dic_Output = new Dictionary<string, string>();
            string ProjectDir = Path.Combine(servicePath, ProjectName);
            if (Directory.Exists(ProjectDir))
            {
                DirectoryInfo rootDirInfo = new DirectoryInfo(ProjectDir);
                // Only the first subfolder whose lower-cased name ends in iso is examined, in
                // whatever order GetDirectories returns them, and inside it only the first child
                // whose name contains std.
                foreach (DirectoryInfo dirInfo in rootDirInfo.GetDirectories())
                {
                    string DirName = dirInfo.Name.ToLower();
                    if (DirName.EndsWith("iso"))
                    {
                        RenvaZa.Log.LogHelper.Info("找到iso结尾的文件目录："+DirName + "！");
                        foreach (DirectoryInfo childDirInfo in dirInfo.GetDirectories())
                        {
                            string childDirName = childDirInfo.Name.ToLower();
                            if (childDirName.Contains("std"))
                            {
                                RenvaZa.Log.LogHelper.Info("找到包含std的文件目录：" + childDirName + "！");
                                foreach(FileInfo fileInfo in childDirInfo.GetFiles())
                                {
                                    string destPath=Path.Combine(IsoTempPath,fileInfo.Name);
                                    // Copies overwrite existing files in IsoTempPath. A file name
                                    // appears only once within one folder, so Add meets no
                                    // duplicate key here.
                                    File.Copy(fileInfo.FullName, destPath, true);
                                    RenvaZa.Log.LogHelper.Info("复制该文件从：" + fileInfo.FullName + "--->>>" + destPath + "！");
                                    dic_Output.Add(fileInfo.Name, destPath);
                                }
                                
                                break;
                            }
                        }
                        // This break sits outside the std loop, so the search ends after the first
                        // iso folder even when it has no std child.
                        break;
                    }
                }
            }
            else
            {
                // A missing project folder yields an empty map, not an error.
                RenvaZa.Log.LogHelper.Info("服务器-该ISO标准路径不存在：" + ProjectDir + "！");
            }
            return dic_Output;
        }
        //找到文件名集合对应的文件夹，根据文件名和文件名获取文件夹内图纸属性定义
        public Dictionary<string, string> FindFrameFiles()
        { 
            Dictionary<string,string> dic_Output = new Dictionary<string,string>();
            // Lists every file in the frames folder beside the executing assembly, whatever its
            // extension, keyed by file name.
            string dirPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "frames");
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                foreach (FileInfo fileInfo in dirInfo.GetFiles())
                {
                    dic_Output.Add(fileInfo.Name,fileInfo.FullName);
                }
                RenvaZa.Log.LogHelper.Info($"找出图框文件集合完成，共计 {dic_Output.Count} 个！");
            }
            else
            {
                // A missing folder is created, and the result stays empty on that call.
                Directory.CreateDirectory(dirPath);
                RenvaZa.Log.LogHelper.Info("创建该目录" + dirPath + "！");
            }
            return dic_Output;
        }

        /// <summary>
        /// Returns the same path FindFrameFiles uses, without checking for the folder or creating
        /// it.
        /// </summary>
        public static string GetFramePath()
        {
            string dirPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "frames");
             return dirPath;
        }
    }

    /// <summary>
    /// Constructing it loads the whole DXF, so a bad path or file surfaces as an exception from the
    /// constructor. Read then works on the loaded Doc.
    /// </summary>
    public class ReadFrameAttri
    {
        public  DxfDocument Doc { get; set; }
        public  Block ModelSpace {  get; set; }
        
        /// <summary>
        /// 给定模板路径，生成ReadFrameAttri类
        /// </summary>
        /// <param name="framedxfpath"></param>
        public ReadFrameAttri(string framedxfpath)
        {
            try
            {
                Doc = DxfDocument.Load(framedxfpath);
                if(Doc!=null)
                {
                    // Takes the block behind the Model layout, which holds the model space
                    // entities that Read walks.
                    ModelSpace = Doc.Layouts["Model"].AssociatedBlock;
                }
                else
                {
                    RenvaZa.Log.LogHelper.Info("加载图框文件失败！请检查图框文件是否正确，路径是否有效。图框文件路径："+ framedxfpath);
                    // A null load result becomes an exception, which the catch below logs a second
                    // time and rethrows to the caller.
                    throw new Exception("加载图框文件失败！");
                }
            }
            catch(Exception ex)
            {
                RenvaZa.Log.LogHelper.Error("读取图框属性定义失败！请检查图框文件是否正确，路径是否有效。图框文件路径："+framedxfpath, ex);
                throw ex;
            }
        }

        public Dictionary<string, string> Read()
        {
            Dictionary<string, string> dic_FrameAttriDefinition = new Dictionary<string, string>();
            if (ModelSpace != null)
            {
             
                foreach (var entity in ModelSpace.Entities.ToList())
                {
                    Text textAttri = entity as Text;
                    if (textAttri != null)
                    {
                        // Changes the alignment of BottomLeft texts only in the loaded Doc in
                        // memory; nothing here saves the file, and these texts add nothing to the
                        // result.
                        if(textAttri.Alignment==TextAlignment.BottomLeft)
                        {
                            textAttri.Alignment = TextAlignment.BaselineLeft;
                        }
                        
                    }
                    else
                    {
                        
                        Insert insert = entity as Insert;
                        if (insert != null)
                        {
                            foreach (var item in insert.Attributes)
                            {
                                netDxf.Entities.Attribute attribute = item.Value;
                                // Builds a definition from each block reference attribute, with
                                // its position made relative to the insertion point, but only the
                                // Tag and Value reach the dictionary.
                                AttributeDefinition attributeDefinition = new AttributeDefinition(attribute.Tag)
                                {
                                    Prompt = attribute.Tag + "：",
                                    Value = attribute.Value,
                                    Height = attribute.Height,
                                    Position = attribute.Position - insert.Position,
                                    Rotation = attribute.Rotation,
                                    Color = attribute.Color,
                                    Layer = attribute.Layer,
                                    LineType = attribute.LineType,
                                    Lineweight = attribute.Lineweight,
                                    LineTypeScale = attribute.LineTypeScale,
                                    Transparency = attribute.Transparency,
                                    IsVisible = attribute.IsVisible,
                                    Normal = attribute.Normal,
                                    Style = attribute.Style,
                                    Flags = attribute.Flags,
                                    WidthFactor = attribute.WidthFactor,
                                    Alignment = attribute.Alignment
                                };
                                // The first value seen for a tag wins, and later attributes with
                                // the same tag are skipped.
                                if (dic_FrameAttriDefinition.ContainsKey(attribute.Tag)) { continue; }
                                else
                                {
                                    dic_FrameAttriDefinition.Add(attribute.Tag, attributeDefinition.Value?.ToString());
                                }
                            }
                        }
                    }
                }
                // Document-level definitions only fill tags not already found on block references,
                // scanned from last to first. For example, tag X valued A on an insert and B as a
                // definition gives X = A.
                for (int i = Doc.AttributeDefinitions.Count - 1; i >= 0; i--)
                {
                    AttributeDefinition attributeDefinition = Doc.AttributeDefinitions.ElementAt(i);
                    if (dic_FrameAttriDefinition.ContainsKey(attributeDefinition.Tag)) { continue; }
                    dic_FrameAttriDefinition.Add(attributeDefinition.Tag, attributeDefinition.Value?.ToString());
                }
            }
            

            // An empty map comes back when ModelSpace is null.
            return dic_FrameAttriDefinition;
        }


    }
}
