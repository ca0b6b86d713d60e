/*
 * Holds one settable string: a frame combo box's selected value.
 */
namespace ExportISOEXE.DataStrc
{
    /// <summary>
    /// 图框属性下拉框：转换程序只读取窗体中选中的值
    /// </summary>
    public class ComboboxFrame
    {
        public string SelectedItem { get; set; }
    }
}
