/*
 * Lets the user edit a project's sub-items in a three-column grid filled from the given data.
 * Confirming rebuilds the rows from the grid and saves them through CacheTools under the project
 * name. Only when the save succeeds does it replace Data, set IsConfirmClose and close; a failed
 * save shows a message and keeps the dialog open. The caller reads Data and IsConfirmClose once
 * the dialog has closed.
 */
using RenvaZa.Json;
using RenvaZa.Log;
using RenvoZo.ThermalMachinery.ExportISO.DataStru;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RenvoZo.ThermalMachinery.ExportISO.View
{
    /// <summary>
    /// 项目子项定义：每行一个子项（中文名、英文名、图号前缀）。确定时保存到"&lt;项目&gt;_SubItems.json"并以
    /// IsConfirmClose 为 true 关闭；取消不做任何修改。
    /// </summary>
    public class ProjectSubItemDefinition : Form
    {
        private readonly string projectName;

        public ProjectSubItemDefinition(string projectName, ProjectSubItemData data)
        {
            InitializeComponent();
            this.projectName = projectName;
            // A null argument becomes empty data, so the grid starts blank and Data is never null.
            this.Data = data ?? new ProjectSubItemData();
            foreach (SubItemRow row in this.Data.Rows)
            {
                dataGridView1.Rows.Add(row.ChineseName, row.EnglishName, row.DrawingPrefix);
            }
        }

        /// <summary>
        /// 子项数据，确定后为表格中的内容
        /// </summary>
        public ProjectSubItemData Data { get; private set; }

        /// <summary>
        /// 是否通过确定关闭
        /// </summary>
        public bool IsConfirmClose { get; private set; }

        private void btok_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited; without this its typed text would be missing from
            // Value.
            dataGridView1.EndEdit();
            List<SubItemRow> rows = new List<SubItemRow>();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                // 中文子项为空的行不保存
                string chineseName = row.Cells[0].Value?.ToString().Trim();
                if (row.IsNewRow || string.IsNullOrEmpty(chineseName)) continue;
                // The trailing new-row placeholder is skipped as well, and empty English names and
                // prefixes are stored as "" rather than null.
                rows.Add(new SubItemRow
                {
                    ChineseName = chineseName,
                    EnglishName = row.Cells[1].Value?.ToString().Trim() ?? "",
                    DrawingPrefix = row.Cells[2].Value?.ToString().Trim() ?? ""
                });
            }
            ProjectSubItemData data = new ProjectSubItemData { Rows = rows };
            // On failure Save has already logged the exception, and Data keeps the rows passed in.
            if (!CacheTools.Save(data, projectName + "_SubItems.json"))
            {
                MessageBox.Show("保存子项失败！");
                return;
            }
            LogHelper.Info("保存子项完成：" + projectName + "_SubItems.json");
            this.Data = data;
            this.IsConfirmClose = true;
            this.Close();
        }

        private void btcancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            this.ChineseName = new DataGridViewTextBoxColumn();
            this.EnglishName = new DataGridViewTextBoxColumn();
            this.DrawingPrefix = new DataGridViewTextBoxColumn();
            this.btok = new Button();
            this.btcancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.FixedSingle;
            this.dataGridView1.ColumnHeadersHeight = 32;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.ChineseName, this.EnglishName, this.DrawingPrefix });
            this.dataGridView1.GridColor = Color.FromArgb(220, 225, 230);
            this.dataGridView1.Location = new Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 28;
            this.dataGridView1.Size = new Size(560, 300);
            this.dataGridView1.TabIndex = 0;
            // 
            // ChineseName
            // 
            this.ChineseName.HeaderText = "中文子项";
            this.ChineseName.Name = "ChineseName";
            // 
            // EnglishName
            // 
            this.EnglishName.HeaderText = "英文子项";
            this.EnglishName.Name = "EnglishName";
            // 
            // DrawingPrefix
            // 
            this.DrawingPrefix.HeaderText = "图号前缀";
            this.DrawingPrefix.Name = "DrawingPrefix";
            // 
            // btok
            // 
            this.btok.BackColor = Color.FromArgb(39, 174, 96);
            this.btok.FlatAppearance.BorderSize = 0;
            this.btok.FlatStyle = FlatStyle.Flat;
            this.btok.ForeColor = Color.White;
            this.btok.Location = new Point(376, 322);
            this.btok.Name = "btok";
            this.btok.Size = new Size(90, 30);
            this.btok.TabIndex = 1;
            this.btok.Text = "确定";
            this.btok.UseVisualStyleBackColor = false;
            this.btok.Click += new EventHandler(this.btok_Click);
            // 
            // btcancel
            // 
            this.btcancel.Location = new Point(482, 322);
            this.btcancel.Name = "btcancel";
            this.btcancel.Size = new Size(90, 30);
            this.btcancel.TabIndex = 2;
            this.btcancel.Text = "取消";
            this.btcancel.Click += new EventHandler(this.btcancel_Click);
            // 
            // ProjectSubItemDefinition
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(236, 240, 245);
            this.ClientSize = new Size(584, 364);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.btok);
            this.Controls.Add(this.btcancel);
            this.Font = new Font("Microsoft YaHei UI", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProjectSubItemDefinition";
            this.Text = "项目子项定义";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ChineseName;
        private DataGridViewTextBoxColumn EnglishName;
        private DataGridViewTextBoxColumn DrawingPrefix;
        private Button btok;
        private Button btcancel;
    }
}
