using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    public class WelcomeStep : SplashStep
    {
        private System.ComponentModel.IContainer components;
        private Label _warning;
        private Label _linkLabel;
        private LinkLabel _link;
        private Label _note;

        public WelcomeStep()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Passing a null url leaves the link and its caption hidden.
        /// </summary>
        public WelcomeStep(string note) : this(note, null)
        {
        }

        /// <summary>
        /// url must be null, empty or an absolute URI; anything else makes the Uri constructor
        /// throw.
        /// </summary>
        public WelcomeStep(string note, string url)
        {
            // This must run before the Note and Link setters, because they write to labels that
            // are created here.
            InitializeComponent();
            Note = note;
            Link = url;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._warning = new System.Windows.Forms.Label();
            this._note = new System.Windows.Forms.Label();
            this._linkLabel = new System.Windows.Forms.Label();
            this._link = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // _warning
            // 
            this._warning.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._warning.Location = new System.Drawing.Point(0, 264);
            this._warning.Name = "_warning";
            this._warning.Size = new System.Drawing.Size(546, 88);
            this._warning.TabIndex = 0;
            this._warning.Text =
                "WARNING: This computer program is protected by copyright law and international treaties. Unauthorized duplication or distribution of this program, or any portion of it, may result in severe civil or criminal penalties, and will be prosecuted to the maximum extent possible under the law.";
            this._warning.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // _note
            // 
            this._note.Dock = System.Windows.Forms.DockStyle.Fill;
            this._note.Name = "_note";
            this._note.Size = new System.Drawing.Size(546, 218);
            this._note.TabIndex = 1;
            // 
            // _linkLabel
            // 
            this._linkLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._linkLabel.Location = new System.Drawing.Point(0, 218);
            this._linkLabel.Name = "_linkLabel";
            this._linkLabel.Size = new System.Drawing.Size(546, 23);
            this._linkLabel.TabIndex = 2;
            this._linkLabel.Text = "Please visit this url for more info:";
            this._linkLabel.Visible = false;
            // 
            // _link
            // 
            this._link.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._link.Location = new System.Drawing.Point(0, 241);
            this._link.Name = "_link";
            this._link.Size = new System.Drawing.Size(546, 23);
            this._link.TabIndex = 3;
            this._link.Visible = false;
            this._link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._link_LinkClicked);
            // 
            // WelcomeStep
            // 
            this.Controls.Add(this._note);
            this.Controls.Add(this._linkLabel);
            this.Controls.Add(this._link);
            this.Controls.Add(this._warning);
            this.Name = "WelcomeStep";
            this.SubTitle = "Welcome to the wizard";
            this.Title = "Welcome";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// These attributes group the property under "Wizard" in the designer's property grid.
        /// </summary>
        [Category("Wizard")]
        [Description("The link to additional information.")]
        public string Link
        {
            get
            {
                return _link.Text;
            }
            set
            {
                if (value == null || value == "")
                {
                    _link.Text = value;
                }
                else
                {
                    // The getter returns this normalized form, not the string that was passed in.
                    // A host-only URI, for example, gains a trailing slash.
                    _link.Text = new Uri(value).AbsoluteUri;
                }

                // Hiding both labels frees their 46 pixels (2 × 23) for the note, which fills
                // whatever space the docked controls leave.
                _link.Visible = (value != null && value != "");
                // The caption's visibility always follows the link's.
                _linkLabel.Visible = _link.Visible;
            }
        }

        [Category("Wizard")]
        [Description("The text for the note section of the welcome screen.")]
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
        [Category("Wizard")]
        [Description("The warning text.")]
        public string Warning
        {
            get
            {
                return _warning.Text;
            }
            set
            {
                _warning.Text = value;
            }
        }

        /// <summary>
        /// This handler only fires when the link is visible, which means Link holds a non-empty
        /// absolute URI.
        /// </summary>
        private void _link_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Opens the normalized URI with the shell's default handler.
            Process.Start(Link);
        }
    }
}
