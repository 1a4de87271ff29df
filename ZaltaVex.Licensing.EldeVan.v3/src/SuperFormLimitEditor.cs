/*
 * Adds shared settings for limit editors whose limits show a form to the user. It overrides
 * GetLimitProperties so that, after the base class builds the list, the logo and custom form
 * entries get tips and flags. The custom form entry also gets a text box with a browse button.
 * Subclasses such as BetaLimitEditor receive these adjusted entries when they group properties.
 * The browse button opens a type picker given SuperFormPanel and ICustomForm as base types and
 * writes the chosen type's name back into that text box.
 */
using Infragistics.Win.UltraWinGrid;
using ZaltaVex.AppDom.v3;
using Infragistics.Win.UltraWinEditors;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    public class SuperFormLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Unlike the public constructor, this one takes no document editor and does not run
        /// InitializeComponent.
        /// </summary>
        protected  SuperFormLimitEditor()
        { }
        public SuperFormLimitEditor(DocumentEditor documentEditor)
            : base(documentEditor)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }

       protected override EditorProperty[] GetLimitProperties()
        {
            EditorProperty[] propArray = base.GetLimitProperties();
            // Entries are changed in place and the same array is returned, so order and count
            // match the base list. Properties with other names pass through untouched.
            for (int i = 0; i < propArray.Length; i++)
            {
                var prop = propArray[i];

                switch (prop.Property.Name)
                {
                    case "LogoResource":
                        prop.Tip = "Address where the logo can be found. The image can be up to 130x115 and may contain transparency.";
                        // Assignment replaces any earlier flags on the logo entry with exactly
                        // these four.
                        prop.Flags = PropertyFlags.Important | PropertyFlags.Resource | PropertyFlags.Url | PropertyFlags.Image;
                        break;
                    case "CustomForm":
                        
                        prop.SortOrder = 200;
                        prop.Flags = PropertyFlags.Advanced ;
                        var txt = new UltraTextEditor();
                        var btnBrowse = new EditorButton();
                        btnBrowse.Appearance.Image = Icons.GetIconAt(CommonIconIndex.Folder);
                        txt.EditorButtonClick += CustomGui_EditorButtonClick;
                        txt.ButtonsLeft.Add(btnBrowse);
                        prop.Control = txt;

                        prop.Tip = "The assembly qualified name of a SuperFormPanel or ICustomForm class that will be used to display the form for the limit to the user.";
                        break;
                }
            }

            return propArray;
        }

        private void CustomGui_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            using (PickTypeForm picker = new PickTypeForm())
            {
                picker.BaseTypes = new string[] { typeof(SuperFormPanel).FullName, typeof(ICustomForm).FullName };

                // Cancelling leaves the text as it was. Choosing OK with no type selected sets the
                // text to null.
                if (picker.ShowDialog(this) == DialogResult.OK)
                {
                    // The sender is the CustomForm text box, since this handler is attached only
                    // to that control.
                    var txt = sender as UltraTextEditor;
                    txt.Text = picker.SelectedType == null ? null : TypeHelper.GetNonVersionedAssemblyQualifiedName(picker.SelectedType);
                }
            }
        }
    }
}
