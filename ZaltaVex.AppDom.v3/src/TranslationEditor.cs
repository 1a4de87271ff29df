/*
 * Edits a TranslationDocument through a TranslateProjectEditorControl and also supplies
 * CultureComparer for ordering CultureInfo objects. A save writes the project XML into the
 * document's Data and sets a flag so that the next load call is skipped. A load either uses the
 * live XmlDocument or first rebuilds it from Data.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Xml.Serialization;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
    /// <summary>Summary description for TranslationEditor.</summary>
    public class TranslationEditor : DocumentEditor
    {
		/// <summary>
		/// Set only after a real write to Data; the next LoadFromDocument call consumes it,
		/// whatever caused that call.
		/// </summary>
		bool _skipNextLoad;

        public TranslationEditor() : base(){}
		
        /// <summary>Implements the <see cref="ZaltaVex.AppDom.v3.DocumentEditor.Name"/>.</summary>
        public override string Name {get {return "Translation Editor";}}

        public override void AddToHost()
        {
            // Requires HostControl to be set. The control is linked to both this editor and its
            // document before it is added.
            TranslateProjectEditorControl control = new TranslateProjectEditorControl(this);
            control.Dock = DockStyle.Fill;
            control.Document = Document;
            EditorControl = control;
            HostControl.Controls.Add(control);
        }

        public override bool LoadFromDocument(bool liveOk)
        {
			// The one load caused by this editor's own save is skipped, and the flag cleared.
			if(_skipNextLoad)
			{
				_skipNextLoad = false;
				return true;
			}

			if(!liveOk)
			{
				// liveOk false reparses Data into Project inside an update bracket before the
				// control reloads.
				Document.BeginUpdate();
                Document.UpdateLiveFromData();
                Document.EndUpdate();
            }
            return EditorControl.LoadFromDocument();
        }

        public override bool SaveToDocument(bool liveOk)
        {
			// IsSaving stays true for the whole call and is reset in finally, even on an early
			// return or an exception.
			this.IsSaving = true;
			try
			{
				// liveOk true reports success without writing, leaving the edits only in the live
				// XmlDocument.
				if(liveOk)
					return true;

				// Failed validation returns false before any bytes are written.
				if(!EditorControl.CheckValues())
					return false;

				using(MemoryStream stream = new MemoryStream())
				{
					TranslationDocument doc = Document as TranslationDocument;
					using(XmlTextWriter writer = new XmlTextWriter(stream, new System.Text.UTF8Encoding(false)))
					{
						writer.Formatting = Formatting.Indented;
						writer.IndentChar = '\t';
						doc.Project.Save(writer);
					}

					// Set before Data is assigned, so a LoadFromDocument call that follows this
					// write is skipped and consumes the flag.
					_skipNextLoad = true;
					doc.Data = stream.ToArray();
				}
				return true;
			}
			finally
			{
				this.IsSaving = false;
			}
        }
    }

    internal class CultureComparer : IComparer
    {
        /// <summary>
        /// Nulls sort first: (null, null) gives 0, and (null, x) gives -1. Otherwise display names
        /// are compared culture-sensitively, and a non-CultureInfo argument throws
        /// InvalidCastException.
        /// </summary>
        public int Compare (object x, object y)
        {
            if(x == null && y == null)
                return 0;
            if(x == null)
                return -1;
            if(y == null)
                return 1;
            return ((CultureInfo)x).DisplayName.CompareTo(((CultureInfo)y).DisplayName);
        }
    }
}
