/*
 * Wizard step that gathers a database connection string through a text box, with a note label
 * above it and a Select button beside it. The button opens a connection-string dialog seeded with
 * the current text, and copies the dialog's non-null result back into the box. ConnectionString
 * and Note have no fields of their own; they read and write the controls' Text directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	///	Step for prompting for the connection string to a database.
	/// </summary>
	/// <remarks>
	///	This step derives from <see cref="StandardStep" />.
	/// </remarks>
	public class SelectDatabaseStep : StandardStep
	{
		#region Constructors
		/// <summary>
		///	Initializes and creates a new instance of <see cref="SelectDatabaseStep" />.
		/// </summary>
		public SelectDatabaseStep()
		{
			// This must run before ConnectionString or Note is used, because both go straight to
			// controls created here.
			InitializeComponent();
		}
		#endregion


		#region Disposal of resources
		/// <summary>
		///	Clean up any resources being used by this object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				// The null check covers the case where no designer container was ever created.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


		#region Designer
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox _location;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private Elrora.Shared.Wizards.SkinnedButton _browse;
		private System.Windows.Forms.Label _locationLabel;
		private System.Windows.Forms.Label _note;
		private Elrora.Shared.Wizards.BrowseForFolderPrompt _locationBFFP;

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this._location = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this._note = new System.Windows.Forms.Label();
			this._locationLabel = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this._browse = new Elrora.Shared.Wizards.SkinnedButton();
			this._locationBFFP = new Elrora.Shared.Wizards.BrowseForFolderPrompt();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// _location
			// 
			this._location.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._location.Location = new System.Drawing.Point(0, 90);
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
			this.panel1.Size = new System.Drawing.Size(513, 150);
			this.panel1.TabIndex = 1;
			// 
			// _note
			// 
			this._note.Dock = System.Windows.Forms.DockStyle.Fill;
			this._note.Location = new System.Drawing.Point(0, 0);
			this._note.Name = "_note";
			this._note.Size = new System.Drawing.Size(513, 67);
			this._note.TabIndex = 3;
			// 
			// _locationLabel
			// 
			this._locationLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._locationLabel.Location = new System.Drawing.Point(0, 67);
			this._locationLabel.Name = "_locationLabel";
			this._locationLabel.Size = new System.Drawing.Size(513, 23);
			this._locationLabel.TabIndex = 2;
			this._locationLabel.Text = "Please enter the connection string for the database or click \"Select\" to build wi" +
				"th a wizard.";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this._browse);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 110);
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
			this._browse.Text = "&Select...";
			this._browse.Click += new System.EventHandler(this._browse_Click);
			// 
			// _locationBFFP
			// 
			this._locationBFFP.Description = "";
			// 
			// SelectDatabaseStep
			// 
			this.Controls.Add(this.panel1);
			this.Name = "SelectDatabaseStep";
			this.SubTitle = "Either enter the name of the folder or select \"Browse\"";
			this.Title = "Select Folder";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}

		#endregion


		#region Properties

		/// <summary>
		///	The connection string for the database.
		/// </summary>
		[Category("Wizard"), Description("The connection string to the database.")]
		public string ConnectionString
		{
			get	{ return _location.Text;	}
			set	{ _location.Text = value;	}
		}

		/// <summary>
		///	The note above the edit control.
		/// </summary>
		[Category("Wizard"), Description("The text to display in the note area.")]
		public string Note
		{
			get	{ return _note.Text;	}
			set	{ _note.Text = value;	}
		}
		#endregion

		private void _browse_Click(object sender, System.EventArgs e)
		{
			// An empty box seeds the dialog with "Provider=SQLOLEDB"; otherwise the typed string
			// is passed.
			string s = DatabaseConnectionStringPrompt.ShowDialog(this, _location.Text == "" ? "Provider=SQLOLEDB" : _location.Text);
			// A null result leaves the typed text unchanged.
			if (s != null)
				_location.Text = s;
		}
	}
}
