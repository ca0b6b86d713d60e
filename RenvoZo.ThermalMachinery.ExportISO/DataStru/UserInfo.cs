/*
 * A plain data holder with no logic; the four role flags are independent booleans, so one person
 * may hold several roles at once.
 */
namespace RenvoZo.ThermalMachinery.ExportISO.DataStru
{
    /// <summary>
    /// 人员信息（user_info表），决定各签署栏可选的人员
    /// </summary>
    public class UserInfo
    {
        public string UserName { get; set; }
        public bool IsDesigner { get; set; }
        public bool IsProofreader { get; set; }
        public bool IsReviewer { get; set; }
        public bool IsApprover { get; set; }
        public string Major { get; set; }
    }
}
