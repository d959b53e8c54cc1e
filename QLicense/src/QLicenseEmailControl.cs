/*
 * Shows a prompt and collects an e-mail address; both are public fields, so a hosting form sets
 * the prompt and reads the address directly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QLicense
{
    /// <summary>
    /// Asks for the e-mail address the licence is activated for.
    /// </summary>
    public class QLicenseEmailControl : UserControl
    {
        private IContainer components;
        private Label label1;

        /// <summary>
        /// Starts empty with a fixed 394×40 area, so callers supply the text and keep it short
        /// enough to fit.
        /// </summary>
        public Label customMessage;
        public TextBox emailAddressBox;

        public QLicenseEmailControl()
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
            customMessage = new Label();
            label1 = new Label();
            emailAddressBox = new TextBox();
            SuspendLayout();
            // 
            // customMessage
            // 
            customMessage.Location = new Point(3, 3);
            customMessage.Name = "customMessage";
            customMessage.Size = new Size(394, 40);
            customMessage.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 52);
            label1.Name = "label1";
            label1.Size = new Size(76, 13);
            label1.TabIndex = 1;
            label1.Text = "E-mail address";
            // 
            // emailAddressBox
            // 
            emailAddressBox.Location = new Point(90, 49);
            emailAddressBox.Name = "emailAddressBox";
            emailAddressBox.Size = new Size(307, 20);
            emailAddressBox.TabIndex = 2;
            // 
            // QLicenseEmailControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(emailAddressBox);
            Controls.Add(label1);
            Controls.Add(customMessage);
            Name = "QLicenseEmailControl";
            Size = new Size(400, 75);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
