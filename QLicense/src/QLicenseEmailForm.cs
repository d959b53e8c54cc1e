/*
 * Modal dialog around QLicenseEmailControl. OK and Cancel close it through their DialogResult
 * values, and Enter and Esc trigger them. Callers read the address from qLicenseEmailControl after
 * ShowDialog returns OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QLicense
{
    /// <summary>
    /// Dialog around QLicenseEmailControl, closed with OK or Cancel.
    /// </summary>
    public class QLicenseEmailForm : Form
    {
        private IContainer components;
        private Button btnOk;
        private Button btnCancel;

        public QLicenseEmailControl qLicenseEmailControl;

        public QLicenseEmailForm()
        {
            InitializeComponent();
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
            qLicenseEmailControl = new QLicenseEmailControl();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // qLicenseEmailControl
            // 
            qLicenseEmailControl.Location = new Point(12, 12);
            qLicenseEmailControl.Name = "qLicenseEmailControl";
            qLicenseEmailControl.Size = new Size(400, 75);
            qLicenseEmailControl.TabIndex = 0;
            // 
            // btnOk
            // 
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(256, 96);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 1;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(337, 96);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // QLicenseEmailForm
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(424, 131);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(qLicenseEmailControl);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "QLicenseEmailForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "License Activation";
            ResumeLayout(false);
        }
        #endregion
    }
}
