/*
 * Shows one scan report in a read-only grid, one row per scanner sorted by scanner name, with a
 * Close button in the bottom panel. The constructor calls InitializeComponent before it fills
 * rows, because the grid and split container are created there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VirusTotalNET.Results;

namespace GetFileHash
{
    public class ResultsForm : Form
    {
        private IContainer components;
        private SplitContainer splitContainer1;
        private Button btnClosePanel;
        private DataGridView dgResults;
        private DataGridViewTextBoxColumn ScannerNameColumn;
        private DataGridViewTextBoxColumn DetectedColumn;
        private DataGridViewTextBoxColumn ResultColumn;

        public ResultsForm(FileReport fileReport)
        {
            InitializeComponent();

            // Pinning Panel2 keeps the button strip at its height when the form is resized, so
            // only the grid grows.
            splitContainer1.FixedPanel = FixedPanel.Panel2;

            foreach (var scannerResult in fileReport.Scans.OrderBy(k => k.Key))
            {
                // Detected is added as text, so the column shows True or False.
                dgResults.Rows.Add(new object[] { scannerResult.Key, scannerResult.Value.Detected.ToString(), scannerResult.Value.Result });
            }
        }

        private void OnBtnCloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ResultsForm));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            splitContainer1 = new SplitContainer();
            dgResults = new DataGridView();
            btnClosePanel = new Button();
            ScannerNameColumn = new DataGridViewTextBoxColumn();
            DetectedColumn = new DataGridViewTextBoxColumn();
            ResultColumn = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)dgResults).BeginInit();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.BorderStyle = BorderStyle.Fixed3D;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.IsSplitterFixed = true;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(dgResults);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(btnClosePanel);
            splitContainer1.Size = new Size(624, 441);
            splitContainer1.SplitterDistance = 390;
            splitContainer1.TabIndex = 0;
            // 
            // dgResults
            // 
            dgResults.AllowUserToAddRows = false;
            dgResults.AllowUserToDeleteRows = false;
            dgResults.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgResults.Columns.AddRange(new DataGridViewColumn[] { ScannerNameColumn, DetectedColumn, ResultColumn });
            dgResults.Dock = DockStyle.Fill;
            dgResults.Location = new Point(0, 0);
            dgResults.Name = "dgResults";
            dgResults.ReadOnly = true;
            dgResults.Size = new Size(620, 386);
            dgResults.TabIndex = 0;
            // 
            // btnClosePanel
            // 
            btnClosePanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClosePanel.DialogResult = DialogResult.OK;
            btnClosePanel.Location = new Point(533, 8);
            btnClosePanel.Name = "btnClosePanel";
            btnClosePanel.Size = new Size(75, 23);
            btnClosePanel.TabIndex = 0;
            btnClosePanel.Text = "Close";
            btnClosePanel.UseVisualStyleBackColor = true;
            btnClosePanel.Click += OnBtnCloseButtonClick;
            // 
            // ScannerNameColumn
            // 
            ScannerNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            ScannerNameColumn.DefaultCellStyle = dataGridViewCellStyle1;
            ScannerNameColumn.HeaderText = "Scanner";
            ScannerNameColumn.Name = "ScannerNameColumn";
            ScannerNameColumn.ReadOnly = true;
            ScannerNameColumn.ToolTipText = "Scanner Name (e.g. Avira, DrWeb, ESET, etc)";
            // 
            // DetectedColumn
            // 
            DetectedColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            DetectedColumn.DefaultCellStyle = dataGridViewCellStyle2;
            DetectedColumn.HeaderText = "Virus Found";
            DetectedColumn.Name = "DetectedColumn";
            DetectedColumn.ReadOnly = true;
            DetectedColumn.ToolTipText = "Is Virus Found";
            DetectedColumn.Width = 76;
            // 
            // ResultColumn
            // 
            ResultColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            ResultColumn.DefaultCellStyle = dataGridViewCellStyle3;
            ResultColumn.HeaderText = "Virus Name";
            ResultColumn.Name = "ResultColumn";
            ResultColumn.ReadOnly = true;
            ResultColumn.ToolTipText = "Virus Name";
            // 
            // ResultsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(624, 441);
            Controls.Add(splitContainer1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimumSize = new Size(640, 480);
            Name = "ResultsForm";
            Text = "Scan Results";
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)dgResults).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
