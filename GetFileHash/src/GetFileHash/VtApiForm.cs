/*
 * Shows a dialog that loads a stored API key from a current-user registry location into a text box
 * and writes a changed, non-blank value back when OK is clicked. The constructor builds the
 * controls, then reads the stored value into both currentKey and apiBox. btnOk_Click compares the
 * box against currentKey before calling Save. Registry errors are shown in message boxes instead
 * of being thrown.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Strings;

namespace GetFileHash
{
    public class VtApiForm : Form
    {
        /// <summary>
        /// Only the constructor sets this, so it records the value as loaded and lets OK skip a
        /// write when nothing changed.
        /// </summary>
        private readonly string currentKey = string.Empty;

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Public, so the caller can read the entered key after the dialog closes.
        /// </summary>
        public TextBox apiBox;

        public VtApiForm()
        {
            InitializeComponent();
            try
            {
                // OpenSubKey returns null when the key is absent. The resulting exception is
                // caught below and its message is shown.
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(StringPool.왮(), true);
                // Creating the subkey first ensures the following OpenSubKey call finds it.
                key.CreateSubKey(StringPool.옽()).Close();
                using RegistryKey apiKey = key.OpenSubKey(StringPool.옽(), true);
                object storedKey = apiKey.GetValue(StringPool.옰());

                // When no key has been stored yet, the text box stays empty and currentKey stays
                // empty.
                if (storedKey != null)
                {
                    currentKey = storedKey.ToString();
                    apiBox.Text = currentKey;
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, StringPool.왦(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// btnOk.DialogResult is OK, so a modal dialog returns OK even when Save reports an error.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The key is saved only when it differs from the loaded value and is not blank.
            // Clearing the box therefore never removes a stored key.
            if (currentKey != apiBox.Text && !string.IsNullOrWhiteSpace(apiBox.Text))
            {
                Save(apiBox.Text);
            }

            // close form
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // close form
            Close();
        }

        /// <summary>
        /// Writes through a full key path rather than the subkey handles the constructor opened.
        /// </summary>
        private void Save(string apikey)
        {
            try
            {
                // Registry.SetValue creates the key path if it is missing. A failure is reported
                // to the user and the form still closes.
                Registry.SetValue(StringPool.욊옰(), StringPool.옰(), apikey);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, StringPool.왦(), MessageBoxButtons.OK, MessageBoxIcon.Error);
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

        /// <summary>
        /// MinimumSize and MaximumSize are both 600x225, so the dialog cannot be resized.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(VtApiForm));
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            apiBox = new TextBox();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font(StringPool.왉(), 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(13, 13);
            label1.Name = StringPool.왼();
            label1.Size = new Size(277, 17);
            label1.TabIndex = 0;
            label1.Text = StringPool.욊욋();
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(13, 50);
            label2.Name = StringPool.왚();
            label2.Size = new Size(309, 13);
            label2.TabIndex = 1;
            label2.Text = StringPool.욊왴();
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(13, 65);
            label3.Name = StringPool.왹();
            label3.Size = new Size(548, 13);
            label3.TabIndex = 2;
            label3.Text = StringPool.욊옿();
            // 
            // apiBox
            // 
            apiBox.Location = new Point(12, 103);
            apiBox.Name = StringPool.욊옲();
            apiBox.Size = new Size(560, 20);
            apiBox.TabIndex = 3;
            // 
            // btnOk
            // 
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(168, 149);
            btnOk.Name = StringPool.욊와();
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 4;
            btnOk.Text = StringPool.욊욄();
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(341, 149);
            btnCancel.Name = StringPool.욊왿();
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = StringPool.욊옵();
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // VtApiForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 186);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(apiBox);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Icon = (Icon)resources.GetObject(StringPool.욅());
            MaximizeBox = false;
            MaximumSize = new Size(600, 225);
            MinimumSize = new Size(600, 225);
            Name = StringPool.욊왪();
            StartPosition = FormStartPosition.CenterParent;
            Text = StringPool.욤();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
    }
}
