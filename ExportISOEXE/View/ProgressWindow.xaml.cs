/*
 * A WPF progress window whose public methods may be called from any thread, because each one hands
 * its control updates to the window's dispatcher with Invoke and blocks the caller until they run.
 * UpdateProgress drives the bar, percentage, file and status labels from a current/total count.
 * SetIndeterminate switches the bar's mode, SetMessage replaces the status line, and Complete
 * forces the finished state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace ExportISOEXE.View
{
    /// <summary>
    /// ProgressWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 更新处理进度（跨线程安全调用）
        /// </summary>
        /// <param name="current">当前处理项</param>
        /// <param name="total">总项数</param>
        /// <param name="currentFile">当前文件名</param>
        public void UpdateProgress(int current, int total, string currentFile = "")
        {
            // Prevents division by zero; a zero or negative total leaves every control unchanged.
            if (total <= 0) return;

            // Casting before dividing avoids integer division: current 3 and total 8 give 37.5,
            // which F0 formatting shows as "38%".
            double percent = (double)current / total * 100;

            // 更新进度条和百分比
            this.Dispatcher.Invoke(new Action<DependencyProperty, object>(pbMain.SetValue), DispatcherPriority.Background, RangeBase.ValueProperty, percent);
            // Background priority runs each update after input and rendering work, and the calling
            // thread waits for it.
            this.Dispatcher.Invoke(new Action<DependencyProperty, object>(txtPercent.SetValue), DispatcherPriority.Background, TextBlock.TextProperty, $"{percent:F0}%");

            // 更新当前处理的文件名
            this.Dispatcher.Invoke(new Action<DependencyProperty, object>(txtFile.SetValue), DispatcherPriority.Background, TextBlock.TextProperty, "文件：" + currentFile);

            // 更新状态文字
            this.Dispatcher.Invoke(new Action<DependencyProperty, object>(txtStatus.SetValue), DispatcherPriority.Background, TextBlock.TextProperty, $"正在处理 {current}/{total}");
            this.Dispatcher.Invoke(new Action<DependencyProperty, object>(txtTest.SetValue), DispatcherPriority.Background, TextBlock.TextProperty, "");
        }
        /// <summary>
        /// 切换进度条模式（不确定模式/确定模式）
        /// </summary>
        public void SetIndeterminate(bool indeterminate)
        {
            this.Dispatcher.Invoke(() => pbMain.IsIndeterminate = indeterminate);
        }

        /// <summary>
        /// 更新提示语
        /// </summary>
        public void SetMessage(string msg)
        {
            // The next UpdateProgress call overwrites this text with its own count line.
            this.Dispatcher.Invoke(() => txtStatus.Text = msg);
        }

        /// <summary>
        /// 完成后调用
        /// </summary>
        public void Complete()
        {
            // The bar and labels are set directly, so the finished display does not depend on the
            // last UpdateProgress reaching total.
            this.Dispatcher.Invoke(() =>
            {
                pbMain.Value = 100;
                txtPercent.Text = "100%";
                txtStatus.Text = "处理完成";
            });
        }
    }
}
