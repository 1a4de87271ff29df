/*
 * A wizard step that lets the user name a folder, either by typing it into the text box or by
 * picking one through a BrowseForFolderPrompt opened from the Browse button. Folder reads and
 * writes the text box, and Note sets the label that fills the space above it. Prompt exposes the
 * prompt instance itself, so callers can adjust it (for example its Description) before the user
 * browses. There is no constructor that takes the note, so Note has to be set after construction.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    public class SelectFolderStep : StandardStep
    {
        private System.ComponentModel.IContainer components;
        private TextBox _location;
        private Panel panel1;
        private Panel panel2;
        private SkinnedButton _browse;
        private Label _locationLabel;
        private Label _note;
        private BrowseForFolderPrompt _locationBFFP;

        public SelectFolderStep()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._location = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._note = new System.Windows.Forms.Label();
            this._locationLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this._browse = new Elrora.Shared.Wizards.SkinnedButton();
            this._locationBFFP = new BrowseForFolderPrompt();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _location
            // 
            this._location.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._location.Location = new System.Drawing.Point(0, 96);
            this._location.Name = "_location";
            this._location.Size = new System.Drawing.Size(513, 20);
            this._location.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._note);
            this.panel1.Controls.Add(this._locationLabel);
            this.panel1.Controls.Add(this._location);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(513, 156);
            this.panel1.TabIndex = 1;
            // 
            // _note
            // 
            this._note.Dock = System.Windows.Forms.DockStyle.Fill;
            this._note.Location = new System.Drawing.Point(0, 0);
            this._note.Name = "_note";
            this._note.Size = new System.Drawing.Size(513, 73);
            this._note.TabIndex = 3;
            // 
            // _locationLabel
            // 
            this._locationLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._locationLabel.Location = new System.Drawing.Point(0, 73);
            this._locationLabel.Name = "_locationLabel";
            this._locationLabel.Size = new System.Drawing.Size(513, 23);
            this._locationLabel.TabIndex = 2;
            this._locationLabel.Text = "Please enter the location of the folder or click \"Browse\" to select from a list:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._browse);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 116);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(513, 40);
            this.panel2.TabIndex = 1;
            // 
            // _browse
            // 
            this._browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._browse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._browse.Location = new System.Drawing.Point(438, 8);
            this._browse.Name = "_browse";
            this._browse.Size = new System.Drawing.Size(75, 23);
            this._browse.TabIndex = 0;
            this._browse.Text = "B&rowse...";
            this._browse.Click += new System.EventHandler(this._browse_Click);
            // 
            // _locationBFFP
            // 
            this._locationBFFP.Description = "";
            // 
            // SelectFolderStep
            // 
            this.Controls.Add(this.panel1);
            this.Name = "SelectFolderStep";
            this.SubTitle = "Either enter the name of the folder or select \"Browse\"";
            this.Title = "Select Folder";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
        
        }

        /// <summary>
        /// Read-only: callers configure the prompt created in InitializeComponent rather than
        /// replacing it.
        /// </summary>
        [Category("Wizard")]
        [Description("The prompt used to select the folder location.")]
        public BrowseForFolderPrompt Prompt
        {
            get
            {
                return _locationBFFP;
            }
        }

        [Category("Wizard")]
        [Description("The path to the folder.")]
        public string Folder
        {
            get
            {
                return _location.Text;
            }
            set
            {
                _location.Text = value;
            }
        }

        [Category("Wizard")]
        [Description("The text to display in the note area.")]
        public string Note
        {
            get
            {
                return _note.Text;
            }
            set
            {
                _note.Text = value;
            }
        }

        /// <summary>
        /// The prompt's Folder is copied only when the dialog returns OK, so a cancelled browse
        /// keeps the current text.
        /// </summary>
        private void _browse_Click(object sender, System.EventArgs e)
        {
            if (_locationBFFP.ShowDialog(this) == DialogResult.OK)
            {
                _location.Text = _locationBFFP.Folder;
            }
        }
    }
}
