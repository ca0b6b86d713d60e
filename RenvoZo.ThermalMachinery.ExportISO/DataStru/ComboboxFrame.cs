/*
 * Backs one frame attribute combo box: bound controls take the list from DataSource and learn of
 * selection changes through PropertyChanged, and m_GroupIsVisi is a plain flag with no
 * notification. AutoAddIfNotExist appends the current selection when the list lacks it, and Clear
 * and AddRange refill the list item by item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenvoZo.ThermalMachinery.ExportISO.DataStru
{
    /// <summary>
    /// 图框属性下拉框的数据：下拉列表、选中值（变化时通知绑定的控件）以及该字段是否显示
    /// </summary>
    public class ComboboxFrame : INotifyPropertyChanged
    {
        private string selectedItem;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 下拉列表，控件直接绑定这个对象
        /// </summary>
        public BindingList<string> DataSource { get; set; } = new BindingList<string>();

        /// <summary>
        /// 选中的值
        /// </summary>
        public string SelectedItem
        {
            get => selectedItem;
            set
            {
                // Values equal under ordinal string comparison raise no event.
                if (selectedItem == value) return;
                selectedItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItem)));
            }
        }

        /// <summary>
        /// 该字段在设置页中是否显示
        /// </summary>
        public bool m_GroupIsVisi { get; set; } = true;

        /// <summary>
        /// 选中值不在下拉列表中时加入列表；skipEmpty 时空值不加入，ignoreCase 时比较不区分大小写
        /// </summary>
        public void AutoAddIfNotExist(bool skipEmpty, bool ignoreCase)
        {
            if (skipEmpty && string.IsNullOrEmpty(SelectedItem)) return;
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // Example: list {"A2"}, selection "a2": with ignoreCase nothing is added, without it
            // "a2" is appended. With skipEmpty false a null selection is compared too and null is
            // appended when the list holds no null.
            if (!DataSource.Any(x => string.Equals(x, SelectedItem, comparison)))
            {
                DataSource.Add(SelectedItem);
            }
        }

        public void Clear() => DataSource.Clear();

        public void AddRange(IEnumerable<string> items)
        {
            // Each Add raises its own BindingList change notice, so a bound control hears of every
            // item separately.
            foreach (string item in items)
            {
                DataSource.Add(item);
            }
        }
    }
}
