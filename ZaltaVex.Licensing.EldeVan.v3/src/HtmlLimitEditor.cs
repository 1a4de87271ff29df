/*
 * Configures how the property editor shows an HTML branded limit and provides a dialog for editing
 * its HTML template. GetPropertyGroups puts HtmlLocation and Html into an "Options" group and
 * every other property into "Other Properties". It gives Html a multiline text editor with an Edit
 * button. Clicking that button runs Template_Click, which opens a TemplateEditor holding the text
 * editor's current text and copies the result back into that same control when the dialog returns
 * OK.
 */
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinEditors;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="HtmlBrandedLimit"/> objects.
    /// </summary>
    public class HtmlLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public HtmlLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/HTML Branded Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/HTML Branded Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="HtmlBrandedLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                // Properties are matched by exact name, and any name not listed goes to the
                // default branch and into the second group.
                switch(p.Property.Name)
                {
                    case "HtmlLocation":
                        p.FriendlyName = "HTML Location";
                        p.Tip = "Indicates where the HTML should be output. \"Inline\" will attempt to inject the HTML directly following the rendered output of the license component. \"Bottom\" will output at the end of the page. \"Top\" will output before any other content.";
                        // Plain assignment replaces any flags the property already had, unlike the
                        // |= used for Html below, which keeps them.
                        p.Flags = PropertyFlags.Important;
                        importantProperties.Add(p);
                        break;

                    case "Html":
                        p.Tip = "The HTML to write to the ASP.NET Response.";
                        p.Flags |= PropertyFlags.Important;
                        p.FriendlyName = "HTML Template";

                        // A new editor is built on each call. With a fixed font, no word wrap and
                        // both scrollbars, long template lines scroll sideways instead of
                        // wrapping.
                        UltraTextEditor t = new UltraTextEditor();
                        t.Multiline = true;
                        t.Height = 200;
                        t.Font = FixedFont;
                        t.Scrollbars = ScrollBars.Both;
                        t.WordWrap = false;
                        EditorButton b = new EditorButton("Edit");
                        b.Appearance.Image = Icons.GetIconAt(CommonIconIndex.Edit);
                        t.ButtonsLeft.Add(b);
                        t.EditorButtonClick += new EditorButtonEventHandler(Template_Click);
                        p.Control = t;
                        importantProperties.Add(p);
                        break;

                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            return new PropertyGroup[]
            {
                new PropertyGroup("Options", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }

        private void Template_Click(object sender, EditorButtonEventArgs e)
        {
            // The sender is the text editor whose button was clicked, so the dialog both reads
            // from and writes back to that control's text.
            UltraTextEditor t = sender as UltraTextEditor;

            HtmlBrandedLimit limit = Limit as HtmlBrandedLimit;
            // If the current limit is not an HtmlBrandedLimit, the click does nothing.
            if (limit != null)
            {
                // Builds the value list passed to the dialog alongside
                // HtmlBrandedLimit.TemplateVariables, using the resolve context and a fixed
                // address string.
                string[] values = limit.MakeTemplateVariables(SecureLicenseContext.ResolveContext, "http://www.company.com", true);
                using (var f = new TemplateEditor("HTML Template", "This template is used to render HTML to the ASP.NET response stream.", t.Text, null, HtmlBrandedLimit.TemplateVariables, values, true))
                {
                    // The using block disposes the dialog. The text is replaced only on OK, so
                    // Cancel leaves the editor's text as it was.
                    if (f.ShowDialog(this) == DialogResult.OK)
                    {
                        t.Text = f.Template;
                    }
                }
            }
        }
    }
}
