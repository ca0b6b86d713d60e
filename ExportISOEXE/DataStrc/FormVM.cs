/*
 * Holds the form's state: file name to path maps for iso and frame files, a per-frame drawing
 * number and name, combobox data grouped by string key, chosen frame attributes, the output path,
 * selected files and fonts, and flags. Only the three maps and M_IsSelectDefaultAttri, which
 * starts true, have initializers; the other reference properties start null.
 */
using netDxf;
using netDxf.Entities;
using System.Collections.Generic;

namespace ExportISOEXE.DataStrc
{
    public class FormVM
    {
        public Dictionary<string, string> dic_IsoFileNameToPaths { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> dic_FrameFileNameToPaths { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 图框文件名称对应自定义的附加信息
        /// </summary>
        public Dictionary<string, DrawAddInfo> dic_FileNameToDrawAddInfo { get; set; } = new Dictionary<string, DrawAddInfo>();

        public Dictionary<string, List<FrameComboboxData>> M_DicFrameComboboxDatas { get; set; }

        public FrameAttris M_FrameAttris { get; set; }

        public string M_OutputPath { get; set; }

        public string M_SelectIsoFileName { get; set; }

        public string M_SelectFrameFileName { get; set; }

        public string M_SelectFontFilePath { get; set; }

        public string M_SelectFontFileName { get; set; }

        public string M_SelectBigFontFilePath { get; set; }

        public string M_SelectBigFontFileName { get; set; }

        public bool M_IsMerge { get; set; }

        /// <summary>
        /// Column count is kept as text, not as a number.
        /// </summary>
        public string M_DrawColCount { get; set; }

        public int M_PBSelectIndex { get; set; }

        public string M_IsoDxfFilePath { get; set; }

        public bool M_IsAdaptive { get; set; }

        public bool M_IsSelectDefaultAttri { get; set; }=true;
    }
}
