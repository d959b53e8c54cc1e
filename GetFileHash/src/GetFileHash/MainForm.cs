/*
 * Reads a chosen file into memory and shows its MD5, SHA-1 and SHA-256 digests and a byte
 * histogram, and can ask VirusTotal about the file by its SHA-256. Files open through OpenFile,
 * from either the Open dialog or a recent-files entry handled by MRUManager. The bytes stay in
 * fileData so the histogram can be redrawn when the hide-zero option changes. The VirusTotal check
 * reads the API key from the registry and asks for one through VtApiForm when none is stored. It
 * keeps the report in fileReport and sets a traffic-light image, and the Results button hands that
 * report to ResultsForm.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Strings;
using VirusTotalNET;
using VirusTotalNET.Results;
using 욙;

namespace GetFileHash
{
    public class MainForm : Form
    {
        /// <summary>
        /// Owns the recent-files submenu, whose entries call OnRecentFileClick with the clicked
        /// item as sender.
        /// </summary>
        private readonly MRUManager mruManager;
        /// <summary>
        /// Whole contents of the open file, null until a read succeeds, which
        /// chkHideZero_CheckedChanged checks before redrawing.
        /// </summary>
        private byte[] fileData;
        /// <summary>
        /// Last report fetched by btnCheck_Click and later passed to ResultsForm.
        /// </summary>
        private FileReport fileReport;

        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem recentFilesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem apiKeyToolStripMenuItem;
        private Label lblFile;
        private Label lblMd5;
        private Label lblSha1;
        private Label lblSha256;
        private TextBox txtFile;
        private TextBox txtMd5;
        private TextBox txtSha1;
        private TextBox txtSha256;
        private Histogram histogram;
        private CheckBox chkHideZero;
        private Button btnCheck;
        private PictureBox picTraffic;
        private Button btnResults;
        private OpenFileDialog openFileDialog;

        public MainForm()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates the submenu item passed here.
            mruManager = new MRUManager(recentFilesToolStripMenuItem, Globals.AssemblyTitle, OnRecentFileClick);
            // When the stored value is true this raises CheckedChanged, which saves the setting
            // again; fileData is still null, so no histogram is drawn.
            chkHideZero.Checked = Settings.Default.HideZero;
            picTraffic.Image = Res.traffic_off;
        }

        /// <summary>
        /// Shows the hashes and the byte histogram of a file and adds it to the recent files. A
        /// file that cannot be read is reported and leaves the window as it was.
        /// </summary>
        internal void OpenFile(string fileName)
        {
            try
            {
                // If the read throws, the assignment never happens and fileData keeps the previous
                // file's bytes, matching the controls left unchanged.
                fileData = File.ReadAllBytes(fileName);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            txtFile.Text = fileName;
            txtMd5.Text = ComputeHash(MD5.Create());
            txtSha1.Text = ComputeHash(SHA1.Create());
            txtSha256.Text = ComputeHash(SHA256.Create());
            histogram.DrawHistogram(fileData, Settings.Default.HideZero);
            mruManager.AddRecentFile(fileName);
            // A new file makes any earlier report stale, so the light goes off, checking is
            // allowed and Results waits for a new check.
            picTraffic.Image = Res.traffic_off;
            btnCheck.Enabled = true;
            btnResults.Enabled = false;
        }

        private string ComputeHash(HashAlgorithm algorithm)
        {
            // Disposes the algorithm handed in, so each caller must pass a fresh instance.
            using (algorithm)
            {
                // Bytes 0xAB 0x01 give "AB-01" from BitConverter, then "ab01"; an MD5 digest ends
                // as 32 hex characters, SHA-1 as 40 and SHA-256 as 64.
                return BitConverter.ToString(algorithm.ComputeHash(fileData)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        private static string ReadApiKey()
        {
            // Gives null when the key is absent or the value is not a string; the null default
            // covers a missing value name.
            return Registry.GetValue(StringPool.욊옰(), StringPool.옰(), null) as string;
        }

        private void OnRecentFileClick(object sender, EventArgs e)
        {
            // The item's text is the full path.
            string fileName = ((ToolStripItem)sender).Text;
            if (!File.Exists(fileName))
            {
                // Dropped before the warning so the missing path does not stay in the list.
                mruManager.RemoveRecentFile(fileName);
                MessageBox.Show(fileName + " no longer exists and was removed from the recent files.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            OpenFile(fileName);
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                OpenFile(openFileDialog.FileName);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void apiKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (VtApiForm form = new VtApiForm())
            {
                form.ShowDialog(this);
            }
        }

        private void chkHideZero_CheckedChanged(object sender, EventArgs e)
        {
            // Saved at once so the constructor reads the same choice on the next start.
            Settings.Default.HideZero = chkHideZero.Checked;
            Settings.Default.Save();
            if (fileData != null)
            {
                histogram.DrawHistogram(fileData, Settings.Default.HideZero);
            }
        }

        private async void btnCheck_Click(object sender, EventArgs e)
        {
            // Without a saved key the user is asked for one first.
            if (string.IsNullOrWhiteSpace(ReadApiKey()))
            {
                // Reuses the menu handler to show the key dialog; the registry is read again
                // because only a stored key lets the check go on.
                apiKeyToolStripMenuItem_Click(sender, e);
                if (string.IsNullOrWhiteSpace(ReadApiKey()))
                {
                    return;
                }
            }
            try
            {
                // Only the hash shown in the box is passed, not the file's bytes; after the await,
                // execution continues on the UI thread, so controls below can be set directly.
                fileReport = await new VirusTotal(ReadApiKey()).GetFileReportAsync(txtSha256.Text);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Yellow means no report for this hash, red means at least one scan flagged it, and
            // green means a report with no detection.
            if (fileReport.ResponseCode != FileReportResponseCode.Present)
            {
                picTraffic.Image = Res.traffic_yellow;
            }
            else if (fileReport.Scans.Values.Any(s => s.Detected))
            {
                picTraffic.Image = Res.traffic_red;
            }
            else
            {
                picTraffic.Image = Res.traffic_green;
            }
            // With Scans null the lifted comparison is false, so Results stays disabled.
            btnResults.Enabled = fileReport.Scans?.Count > 0;
        }

        private void btnResults_Click(object sender, EventArgs e)
        {
            // The button is enabled only after a check has stored a report here.
            using (ResultsForm form = new ResultsForm(fileReport))
            {
                form.ShowDialog(this);
            }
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
            menuStrip1 = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            openToolStripMenuItem = new ToolStripMenuItem();
            recentFilesToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            exitToolStripMenuItem = new ToolStripMenuItem();
            toolsToolStripMenuItem = new ToolStripMenuItem();
            apiKeyToolStripMenuItem = new ToolStripMenuItem();
            lblFile = new Label();
            lblMd5 = new Label();
            lblSha1 = new Label();
            lblSha256 = new Label();
            txtFile = new TextBox();
            txtMd5 = new TextBox();
            txtSha1 = new TextBox();
            txtSha256 = new TextBox();
            histogram = new Histogram();
            chkHideZero = new CheckBox();
            btnCheck = new Button();
            picTraffic = new PictureBox();
            btnResults = new Button();
            openFileDialog = new OpenFileDialog();
            menuStrip1.SuspendLayout();
            ((ISupportInitialize)picTraffic).BeginInit();
            SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, toolsToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(640, 24);
            menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { openToolStripMenuItem, recentFilesToolStripMenuItem, toolStripSeparator1, exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new Size(37, 20);
            fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            openToolStripMenuItem.Name = "openToolStripMenuItem";
            openToolStripMenuItem.Size = new Size(152, 22);
            openToolStripMenuItem.Text = "&Open…";
            openToolStripMenuItem.Click += openToolStripMenuItem_Click;
            // 
            // recentFilesToolStripMenuItem
            // 
            recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            recentFilesToolStripMenuItem.Size = new Size(152, 22);
            recentFilesToolStripMenuItem.Text = "&Recent Files";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(149, 6);
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new Size(152, 22);
            exitToolStripMenuItem.Text = "E&xit";
            exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            // 
            // toolsToolStripMenuItem
            // 
            toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { apiKeyToolStripMenuItem });
            toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            toolsToolStripMenuItem.Size = new Size(46, 20);
            toolsToolStripMenuItem.Text = "&Tools";
            // 
            // apiKeyToolStripMenuItem
            // 
            apiKeyToolStripMenuItem.Name = "apiKeyToolStripMenuItem";
            apiKeyToolStripMenuItem.Size = new Size(180, 22);
            apiKeyToolStripMenuItem.Text = "VirusTotal &API Key…";
            apiKeyToolStripMenuItem.Click += apiKeyToolStripMenuItem_Click;
            // 
            // lblFile
            // 
            lblFile.AutoSize = true;
            lblFile.Location = new Point(12, 39);
            lblFile.Name = "lblFile";
            lblFile.Size = new Size(23, 13);
            lblFile.TabIndex = 1;
            lblFile.Text = "File";
            // 
            // lblMd5
            // 
            lblMd5.AutoSize = true;
            lblMd5.Location = new Point(12, 65);
            lblMd5.Name = "lblMd5";
            lblMd5.Size = new Size(30, 13);
            lblMd5.TabIndex = 3;
            lblMd5.Text = "MD5";
            // 
            // lblSha1
            // 
            lblSha1.AutoSize = true;
            lblSha1.Location = new Point(12, 91);
            lblSha1.Name = "lblSha1";
            lblSha1.Size = new Size(38, 13);
            lblSha1.TabIndex = 5;
            lblSha1.Text = "SHA-1";
            // 
            // lblSha256
            // 
            lblSha256.AutoSize = true;
            lblSha256.Location = new Point(12, 117);
            lblSha256.Name = "lblSha256";
            lblSha256.Size = new Size(50, 13);
            lblSha256.TabIndex = 7;
            lblSha256.Text = "SHA-256";
            // 
            // txtFile
            // 
            txtFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtFile.Location = new Point(80, 36);
            txtFile.Name = "txtFile";
            txtFile.ReadOnly = true;
            txtFile.Size = new Size(548, 20);
            txtFile.TabIndex = 2;
            // 
            // txtMd5
            // 
            txtMd5.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtMd5.Location = new Point(80, 62);
            txtMd5.Name = "txtMd5";
            txtMd5.ReadOnly = true;
            txtMd5.Size = new Size(548, 20);
            txtMd5.TabIndex = 4;
            // 
            // txtSha1
            // 
            txtSha1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtSha1.Location = new Point(80, 88);
            txtSha1.Name = "txtSha1";
            txtSha1.ReadOnly = true;
            txtSha1.Size = new Size(548, 20);
            txtSha1.TabIndex = 6;
            // 
            // txtSha256
            // 
            txtSha256.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtSha256.Location = new Point(80, 114);
            txtSha256.Name = "txtSha256";
            txtSha256.ReadOnly = true;
            txtSha256.Size = new Size(548, 20);
            txtSha256.TabIndex = 8;
            // 
            // histogram
            // 
            histogram.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            histogram.Location = new Point(12, 144);
            histogram.Name = "histogram";
            histogram.Size = new Size(616, 280);
            histogram.TabIndex = 9;
            // 
            // chkHideZero
            // 
            chkHideZero.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            chkHideZero.AutoSize = true;
            chkHideZero.Location = new Point(12, 432);
            chkHideZero.Name = "chkHideZero";
            chkHideZero.Size = new Size(104, 17);
            chkHideZero.TabIndex = 10;
            chkHideZero.Text = "Hide zero bytes";
            chkHideZero.UseVisualStyleBackColor = true;
            chkHideZero.CheckedChanged += chkHideZero_CheckedChanged;
            // 
            // btnCheck
            // 
            btnCheck.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCheck.Enabled = false;
            btnCheck.Location = new Point(12, 463);
            btnCheck.Name = "btnCheck";
            btnCheck.Size = new Size(120, 23);
            btnCheck.TabIndex = 11;
            btnCheck.Text = "Check VirusTotal";
            btnCheck.UseVisualStyleBackColor = true;
            btnCheck.Click += btnCheck_Click;
            // 
            // picTraffic
            // 
            picTraffic.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            picTraffic.Location = new Point(140, 458);
            picTraffic.Name = "picTraffic";
            picTraffic.Size = new Size(32, 32);
            picTraffic.SizeMode = PictureBoxSizeMode.Zoom;
            picTraffic.TabIndex = 12;
            picTraffic.TabStop = false;
            // 
            // btnResults
            // 
            btnResults.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnResults.Enabled = false;
            btnResults.Location = new Point(180, 463);
            btnResults.Name = "btnResults";
            btnResults.Size = new Size(75, 23);
            btnResults.TabIndex = 13;
            btnResults.Text = "Results";
            btnResults.UseVisualStyleBackColor = true;
            btnResults.Click += btnResults_Click;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 500);
            Controls.Add(btnResults);
            Controls.Add(picTraffic);
            Controls.Add(btnCheck);
            Controls.Add(chkHideZero);
            Controls.Add(histogram);
            Controls.Add(txtSha256);
            Controls.Add(txtSha1);
            Controls.Add(txtMd5);
            Controls.Add(txtFile);
            Controls.Add(lblSha256);
            Controls.Add(lblSha1);
            Controls.Add(lblMd5);
            Controls.Add(lblFile);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            MinimumSize = new Size(480, 400);
            Name = "MainForm";
            Text = "Get File Hash";
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ((ISupportInitialize)picTraffic).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
