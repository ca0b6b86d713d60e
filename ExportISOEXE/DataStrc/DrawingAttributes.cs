/*
 * Plain property bag of title-block text for one drawing: version, number, name, sign-off names,
 * sheet numbering, design conditions and project names in Chinese and English. Every value is a
 * string, including date, scale, pressures, temperature and sheet counts, so no parsing or
 * validation happens here and any unset property stays null. LoadParams pairs an instance with an
 * IsoPath.
 */
using System;

namespace ExportISOEXE.DataStrc
{
    public class DrawingAttributes
    {
        public string Version { get; set; }              //版本

        public string DrawingNum { get; set; }           //图号

        public string DrawingName { get; set; }          //图名

        public string DesignPhaseChinese { get; set; }   //设计阶段中文名称

        public string Date { get; set; }                 //日期

        public string Scale { get; set; }                //比例

        public string DrawnBy { get; set; }              //制图

        public string DesignedBy { get; set; }           //设计

        public string CheckedBy { get; set; }            //设计校核

        public string ReviewBy { get; set; }             //专业审核

        public string ProjectLeader { get; set; }        //项目负责人

        public string ApprovalBy { get; set; }           //审定

        /// <summary>
        /// Sheet number and total are separate strings; nothing here checks that one does not
        /// exceed the other.
        /// </summary>
        public string SheetNumber { get; set; }          //页码

        public string TotalSheets { get; set; }          //总页数

        public string SubProjectNameChinese { get; set; }//子项中文名称

        public string DesignTemperature { get; set; }    //设计温度

        public string DesignPressure { get; set; }       //设计压力

        public string HydrostaticTestPressure { get; set; }//水压试验压力

        public string ProjectNameChinese { get; set; }   //项目中文名称

        public string SystemCode { get; set; }           //项目编码

        public string ProjectNameEnglish { get; set; }   //项目英文名称

        public string SubProjectNameEnglish { get; set; }//子项英文名称

        public string DesignPhaseEnglish { get; set; }   //设计阶段英文名称

        public string DisciplineChinese { get; set; }    //专业名

        public string DisciplineEnglish { get; set; }    //专业缩写

        public string MaterialList { get; set; }         //材料
    }

}
