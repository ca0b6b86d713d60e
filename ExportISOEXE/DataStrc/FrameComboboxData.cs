namespace ExportISOEXE.DataStrc
{
    /// <summary>
    /// 图框属性下拉框数据模型
    /// </summary>
    public class FrameComboboxData
    {
        /// <summary>
        /// 图框下拉框对象
        /// </summary>
        public ComboboxFrame m_ComboboxFrame { get; set; }

        /// <summary>
        /// 对应属性的标签名称
        /// </summary>
        public string m_LabelName { get; set; }
    }
}
