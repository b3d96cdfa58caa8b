/*
 * Options dialog that picks the card file, typed in or chosen with an open-file dialog. On OK it
 * saves the previously open file, then loads the new one into Program.data and resets the main
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinMob1
{
    public class OptionsForm : System.Windows.Forms.Form
    {
        private MainMenu mainMenu1;
        private MenuItem menuItemOK;
        private MenuItem menuItemCancel;
        private OpenFileDialog selectFileDialog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnSelectFile;
        private System.ComponentModel.IContainer components = null;

        Form1 parent;
        /// <summary>
        /// File name when the dialog opened; OK compares the text box against it to decide whether
        /// anything changed.
        /// </summary>
        string fileNameAtShow;

        public OptionsForm(Form1 parent)
        {
            InitializeComponent();
            this.txtFileName.Text = Program.fileName;
            this.fileNameAtShow = Program.fileName;
            this.parent = parent;
        }

        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            if (selectFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.txtFileName.Text = selectFileDialog.FileName;
            }
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// When the name is unchanged, OK does nothing and the dialog stays open. Otherwise the old
        /// file is saved before LoadXML replaces Program.data. If loading fails, the dialog stays
        /// open and the old, now saved, data remains loaded.
        /// </summary>
        private void menuItemOK_Click(object sender, EventArgs e)
        {
            if (fileNameAtShow != null && fileNameAtShow != "" && this.txtFileName.Text != fileNameAtShow)
            { //If a file was at least opened and we want to open another
                Program.SaveXML(fileNameAtShow);
                //Save it before loading the other one
            }
            if (fileNameAtShow != this.txtFileName.Text && Program.LoadXML(this.txtFileName.Text))
            {
                parent.initMenuNext();
                this.Close();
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

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.selectFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnSelectFile = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.menuItemOK);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);

            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);

            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);

            this.selectFileDialog.FileName = "SimpleSRS - Select File";
            this.selectFileDialog.Filter = "SimpleSRS File|*.srs|XML File|*.xml";
            this.selectFileDialog.InitialDirectory = "/";

            this.label1.Location = new System.Drawing.Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(186, 18);
            this.label1.Text = "File with words to practise";

            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(3, 31);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(186, 21);
            this.txtFileName.TabIndex = 1;

            this.btnSelectFile.Location = new System.Drawing.Point(193, 31);
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.Size = new System.Drawing.Size(44, 21);
            this.btnSelectFile.TabIndex = 2;
            this.btnSelectFile.Text = ". . .";
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.btnSelectFile);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.Text = "SimpleSRS - Options";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
