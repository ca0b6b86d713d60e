/*
 * Holds the export form's state as plain data: file maps, the selected ISO, frame and font files,
 * output options and the title-block values, plus row types for project sub-item tables. The types
 * carry no behaviour. Code that fills or reads them sets their properties directly, so any string
 * left unset stays null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace RenvoZo.ThermalMachinery.ExportISO.DataStru
{
    public class FormVM {
        /// <summary>
        /// Unlike the collections below, this has no initializer, so it stays null until assigned
        /// and readers must check before indexing.
        /// </summary>
        public Dictionary<string, List<FrameComboboxData>> M_DicFrameComboboxDatas { get; set; }
        public FrameAttris M_FrameAttris { get; set; }
        public List<UserInfo> M_LstUserInfos { get; set; } = new List<UserInfo>();
        /// <summary>
        /// Maps a file name to a full path, the same shape that FindIsoTemp.ModifyIsoFileSaveDic
        /// takes and returns.
        /// </summary>
        public Dictionary<string, string> dic_IsoFileNameToPaths { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Same shape as the file-name-to-full-path map that FindIsoTemp.FindFrameFiles builds.
        /// </summary>
        public Dictionary<string, string> dic_FrameFileNameToPaths { get; set; } = new Dictionary<string, string>();
        public Dictionary<string,DrawAddInfo> dic_FileNameToDrawAddInfo { get; set; } = new Dictionary<string,DrawAddInfo>();
        /// <summary>
        /// Starts as true, so a new instance opts in until a caller sets it otherwise.
        /// </summary>
        public bool M_IsSelectDefaultAttri { get; set; }=true;
        public string M_OutputPath { get; set; }
        public string M_SelectIsoFileName { get; set; }
        public string M_SelectFrameFileName { get; set; }
        public string M_SelectFontFilePath {  get; set; }
        public string M_SelectFontFileName { get; set;}
        public string M_SelectBigFontFilePath {  get; set; }
        public string M_SelectBigFontFileName { get; set; }
        public bool M_IsMerge { get; set; }
        /// <summary>
        /// Held as text rather than a number, so any consumer has to parse it and handle empty or
        /// non-numeric input.
        /// </summary>
        public string M_DrawColCount { get; set; }
        public int M_PBSelectIndex { get; set; }
        public string M_IsoDxfFilePath {  get; set; }
        public bool M_IsAdaptive { get; set; }
    }
    public class FrameComboboxData
    {    
        public ComboboxFrame m_ComboboxFrame { get; set;}
        public string m_LabelName { get; set;}
    }
    public class FrameAttris
    {
        public  ComboboxFrame CB_Major { get; set; }
        public  ComboboxFrame CB_ProjectLeader { get; set; }
        public  ComboboxFrame CB_Approver { get; set; }
        public  ComboboxFrame CB_RegisteredEngineer { get; set; }
        public  ComboboxFrame CB_Reviewer { get; set; }
        public  string TB_Scale { get; set; }
        public ComboboxFrame CB_Checker { get; set; }
        public ComboboxFrame CB_Phase { get; set; }
        public ComboboxFrame CB_Designer { get; set; }
        public string TB_Date { get; set; }//日期
        public ComboboxFrame CB_Drafter { get; set; }
        public string TB_Version { get; set;}
        public string TB_ProjectNameCN { get; set;}
        public string TB_ProjectNameEN { get; set; }
        public ComboboxFrame CB_SubItemCN { get; set;}
        public ComboboxFrame CB_SubItemEN { get; set; }
        public string TB_SubItemEN { get; set; }
        public string TB_DrawingNoPrefix { get; set; }
        public string TB_StartingSerialNo { get; set; }

        /// <summary>
        /// Creates every ComboboxFrame property so callers can set their members without null
        /// checks. String properties such as TB_Scale and TB_Date are left null.
        /// </summary>
        public FrameAttris()
        {
            CB_Major = new ComboboxFrame();
            CB_ProjectLeader = new ComboboxFrame();
            CB_Approver = new ComboboxFrame();
            CB_RegisteredEngineer = new ComboboxFrame();
            CB_Reviewer = new ComboboxFrame();
            CB_Checker = new ComboboxFrame();
            CB_Phase = new ComboboxFrame();
            CB_Designer = new ComboboxFrame();
            CB_Drafter = new ComboboxFrame();
            CB_SubItemCN = new ComboboxFrame();
            CB_SubItemEN = new ComboboxFrame();
        }
    }
    public class DrawAddInfo
    {
        public string DrawNum { get; set; }
        public string DrawName { get; set; }
    }

    /// <summary>
    /// Marked serializable together with SubItemRow so a row table can be written and read as one
    /// object graph. The list starts empty rather than null.
    /// </summary>
    [Serializable]
    public class ProjectSubItemData
    {
        public List<SubItemRow> Rows { get; set; } = new List<SubItemRow>();
    }

    [Serializable]
    public class SubItemRow
    {
        public string ChineseName { get; set; }
        public string EnglishName { get; set; }
        public string DrawingPrefix { get; set; }
    }
}
