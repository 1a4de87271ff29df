/*
 * Registers a translation project document type and its editor, and hooks the application's open
 * and save events to read and write translation files as raw bytes. Unless the process is silent,
 * it also builds a command tab for creating projects, adding cultures, reloading the source RESX,
 * editing options, building and exporting. Each command handler resolves its document through
 * GetTargetDocument and returns quietly when there is no translation document. The document's
 * SourceNode holds the source RESX XML with its file path in a "path" attribute; each culture node
 * carries a "code" attribute, used for export file names and for the copy-from list.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Elrora.Shared;
using System.Windows.Forms;
using System.Globalization;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;

namespace ZaltaVex.AppDom.v3
{
	public class TranslateComponent : ApplicationComponent
	{
		public TranslateComponent(bool builtIn) : base(builtIn) {}

		public override string Name
		{
			get { return "ZaltaVex Resource Translation Support"; }
		}

		public override string Description
		{
			get { return "Provides tools for creating custom translations for ZaltaVex runtime components."; }
		}

		public override void Initialize()
		{
			// The type id "TRANSLATION" is also the key used by the command tab, the New command
			// and the open and save handlers, so all of them must match it.
			DocumentType type = new DocumentType("TRANSLATION", "Translation Project", "Translation", ".translation");
			type.Description = "Translation Projects";
			type.DocumentRuntimeType = typeof(TranslationDocument);
			DomApplication.DocumentTypes.Add(type);
			type.Editors.Add(typeof(TranslationEditor));

			// These handlers receive events for every document type; each one acts only on
			// TRANSLATION documents.
			DomApplication.Saving += DomApplication_Saving;
			DomApplication.Opening += DomApplication_Opening;
				
			// The command UI is built only for interactive sessions; in silent mode only the
			// document type and the file handlers are registered.
			if ( !DomApplication.IsSilentProcess )
			{
				CommandBar bar = new CommandBar("Translate");
				bar.IsTab = true;
				bar.DocumentTypes.Add("TRANSLATION");
				bar.F1HelpTopic = "ms-help://ZaltaVex.Shared/ZaltaVex/html/Manager/Reference/UI/Translate%20Tab.html";
				DomApplication.CommandBars.Add(bar);
				
				CommandGroup group = new CommandGroup("TranslateGroup", "Translate");
				bar.Commands.Add(group);
				
				Command command = new Command("FileNewTranslation", "Translation Project", Shortcut.None, CommonIconIndex.Language);
				command.SortOrder = 900;
				command.CommandCategory = "File";
				command.ShowLarge = true;
				command.Click += NewTranslationClick;
				// The New Translation command joins the FileNew menu only when that command exists
				// and is a CommandMenu; otherwise it is created but placed nowhere.
				CommandMenu newMenu = DomApplication.Commands["FileNew"] as CommandMenu;
				if ( newMenu != null )
					newMenu.Commands.Add(command);

				command = new Command("TranslateNewCulture", "New Culture", Shortcut.CtrlShiftN, CommonIconIndex.RegionalSettings);
				command.ShowLarge = true;
				command.ToolTip = "Add a new culture to the translation.";
				command.Click += NewCultureClick;
				group.Commands.Add(command);

				command = new Command("TranslateRefresh", "Reload Source", Shortcut.None, CommonIconIndex.Refresh);
				command.ShowLarge = true;
				command.ToolTip = "Reparse the original RESX file and load any new resources.";
				command.Click += ReloadClick;
				group.Commands.Add(command);

				command = new Command("TranslateOptions", "Options", Shortcut.None, CommonIconIndex.Options);
				command.ShowLarge = true;
				command.ToolTip = "Edit the translation build options.";
				command.Click += OptionsClick;
				group.Commands.Add(command);

				CommandGroup bldGroup = new CommandGroup("TranslateBuildGroup", "Build");
				bar.Commands.Add(bldGroup);

				command = new Command("TranslateBuild", "Build", Shortcut.F5, CommonIconIndex.Project);
				command.ShowLarge = true;
				command.ToolTip = "Build the translation resource files.";
				command.Click += BuildClick;
				bldGroup.Commands.Add(command);

				command = new Command("TranslateExport", "Export", Shortcut.None, CommonIconIndex.Save);
				command.ShowLarge = true;
				command.ToolTip = "Export translation to individual RESX files for inclusion with your own satellite assemblies.";
				command.Click += ExportClick;
				bldGroup.Commands.Add(command);
			}
		}

		/// <summary>
		/// Prefers the element the command targeted and falls back to the active document; returns
		/// null when neither is a TranslationDocument.
		/// </summary>
		TranslationDocument GetTargetDocument(TargetElementEventArgs e)
		{
			TranslationDocument td = e.Target as TranslationDocument;

			if ( td == null )
				td = DomApplication.ActiveDocument as TranslationDocument;

			return td;
		}

		void ReloadClick(object sender, TargetElementEventArgs e)
		{
			TranslationDocument doc = GetTargetDocument(e);

			if ( doc == null )
				return;

			string path = doc.SourceNode.Attributes["path"].Value;
			// When the source file is missing, the user may browse for it. A chosen file is
			// written back to the path attribute and marks the project dirty; declining either
			// prompt leaves the project unchanged.
			if ( !File.Exists(path) )
			{
				if ( MessageBoxEx.Show(doc.ActiveEditor?.EditorControl, "The original RESX file could not be found. Would you like to browse for it now?", null, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes )
				{
					using (OpenFileDialog dlg = new OpenFileDialog() )
					{
						dlg.Title = "Select Source RESX File";
						dlg.Filter = "Resource Files (*.resx)|*.resx";
						if ( dlg.ShowDialog(doc.ActiveEditor?.EditorControl) == DialogResult.OK )
						{
							path = dlg.FileName;
							doc.SourceNode.Attributes["path"].Value = path;
							doc.IsDirty = true;
						}
						else
							return;
					}
				}
				else
					return;
			}

			// The whole RESX is loaded, and its root element becomes the source node's content,
			// replacing what was there before; only the active editor is then reloaded.
			XmlDocument d = new XmlDocument();
			d.Load(path);
			doc.SourceNode.InnerXml = d.DocumentElement.OuterXml;
			doc.IsDirty = true;
			if ( doc.ActiveEditor != null )
				doc.ActiveEditor.LoadFromDocument(true);
		}

		void ExportClick(object sender, TargetElementEventArgs e)
		{
			TranslationDocument doc = GetTargetDocument(e);

			if ( doc == null )
				return;

			XmlNode[] cults = doc.GetCultures();

			// Export needs at least one culture, because one file is written per culture.
			if ( cults == null || cults.Length == 0 )
			{
				MessageBoxEx.Show(doc.ActiveEditor?.EditorControl, "You must add at least one culture to the translation before exporting.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			using (SaveFileDialog dlg = new SaveFileDialog()) 
			{
				dlg.Title = "Save RESX Files To";
				dlg.Filter = "Resource Files (*.resx)|*.resx";
				dlg.FileName = Path.GetFileName(doc.SourceNode.Attributes["path"].Value);
				if ( dlg.ShowDialog(doc.ActiveEditor?.EditorControl) == DialogResult.OK )
				{
					// The chosen file's extension is dropped and each culture code is inserted;
					// for example, choosing Strings.resx with cultures fr and de-DE writes
					// Strings.fr.resx and Strings.de-DE.resx in the same folder.
					string fileName = Path.ChangeExtension(dlg.FileName, null);
					foreach( XmlNode node in cults )
					{
						// Each file is overwritten, is encoded as UTF-8 without a byte order mark,
						// and holds the culture node's inner XML unchanged.
						using (StreamWriter w = new StreamWriter(fileName + '.' + node.Attributes["code"].Value + ".resx", false, new UTF8Encoding(false)))
						{
							w.Write(node.InnerXml);
						}
					}
				}
			}
		}

		void BuildClick(object sender, TargetElementEventArgs e)
		{
			TranslationDocument doc = GetTargetDocument(e);
			
			if ( doc == null )
				return;

			doc.Build();
		}

		void OptionsClick(object sender, TargetElementEventArgs e)
		{
			TranslationDocument doc = GetTargetDocument(e);

			if ( doc == null )
				return;

			using (TranslationProjectOptionsForm options = new TranslationProjectOptionsForm(doc) )
			{
				options.ShowDialog(doc.ActiveEditor?.EditorControl);
			}
		}

		void NewCultureClick(object sender, TargetElementEventArgs e)
		{
			TranslationDocument doc = GetTargetDocument(e);

			if ( doc == null )
				return;

			// The dialog combines a culture list with, when the project already has cultures, a
			// Copy From drop-down.
			MessageBoxEx dlg = new MessageBoxEx(null, "Select the culture from the list to add.", "New Culture", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0, null);
			dlg.SetIcon(Icons.GetIconAt(CommonIconIndex.RegionalSettings, 32));

			ListBox lb = new ListBox();
			lb.Width = 400;
			lb.Height = 200;
			lb.DoubleClick += lb_DoubleClick;
			
			// Rows are added in the sorted array's order, so the selected row index maps straight
			// to cultures[index] later; specific cultures are indented with a tab to set them
			// apart from neutral ones.
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures | CultureTypes.SpecificCultures);
			Array.Sort(cultures, new CultureComparer());

			foreach( CultureInfo culture in cultures )
			{
				string name = String.Format("{0} [{1}]", culture.DisplayName, culture.Name);
				
				if ( !culture.IsNeutralCulture )
					name = '\t' + name;

				lb.Items.Add(name);
			}

			dlg.AddCustomControl(lb);

			Label label = new Label();
			label.Text = "Copy From";
			label.AutoSize = false;
			label.Height = 24;
			label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

			ComboBox cb = new ComboBox();
			cb.DropDownStyle = ComboBoxStyle.DropDownList;
			// "[Default]" is always entry 0 and stays selected unless the user picks one of the
			// existing culture codes that follow it.
			cb.Items.Add("[Default]");
			cb.SelectedIndex = 0;

			XmlNode[] cults = doc.GetCultures();

			// The label and drop-down appear only when cultures exist; otherwise the drop-down
			// stays hidden with "[Default]" selected.
			if ( cults != null && cults.Length > 0 )
			{
				dlg.AddCustomControl(label);
				dlg.AddCustomControl(cb);

				foreach( XmlNode node in cults )
				{
					cb.Items.Add(node.Attributes["code"].Value);
				}
			}

			if ( dlg.ShowDialog() == DialogResult.OK )
			{
				// Pressing OK with no row selected only shows an error; the dialog is not
				// reopened.
				if ( lb.SelectedIndex == -1 )
				{
					MessageBoxEx.Show("Please select a culture then select OK.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				
				// The selected drop-down text is passed as the copy source, including the literal
				// "[Default]" when it is left unchanged.
				XmlNode newCulture = doc.AddCulture(cultures[lb.SelectedIndex].Name, cb.SelectedItem as string);

				// A newly created culture is selected in the active editor's control, which this
				// code casts to TranslateProjectEditorControl.
				if ( newCulture != null )
					((TranslateProjectEditorControl)doc.ActiveEditor.EditorControl).SelectedCulture = newCulture;
			}
		}

		/// <summary>
		/// Double-clicking a row closes the dialog with OK, the same as selecting that row and
		/// pressing OK.
		/// </summary>
		void lb_DoubleClick(object sender, EventArgs e)
		{
			((Control)sender).FindForm().DialogResult = DialogResult.OK;
		}

		void NewTranslationClick(object sender, TargetElementEventArgs e)
		{
			DomApplication.New("TRANSLATION");
		}

		private void DomApplication_Opening(object sender, FileEventArgs e)
		{
			// Opening reads the whole file into Data and reports success; other document types are
			// left to other handlers.
			if ( e.Document.DocumentType.TypeId == "TRANSLATION" )
			{
				using (FileStream s = new FileStream(e.Path, FileMode.Open, FileAccess.Read, FileShare.Read) )
				{
					// The buffer is sized to the file's length, and a single Read fills it.
					byte[] data =new byte[s.Length];
					s.Read(data, 0, data.Length);
					e.Document.Data = data;
					e.Success = true;
				}
			}
		}

		private void DomApplication_Saving(object sender, FileEventArgs e)
		{
			if ( e.Document.DocumentType.TypeId == "TRANSLATION" )
			{
				// Saving creates or truncates the file, writes Data in full and marks success.
				using (FileStream s = new FileStream(e.Path, FileMode.Create, FileAccess.Write, FileShare.None) )
				{
					s.Write(e.Document.Data, 0, e.Document.Data.Length);
					e.Success = true;

					// The display name is taken from the file it is saved to, also on Save As.
					e.Document.Name = Path.GetFileName(e.Path);
				}
			}
		}
	}
}
