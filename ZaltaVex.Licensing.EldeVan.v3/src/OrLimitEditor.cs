using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="OrLimit"/> objects.
    /// </summary>
    public class OrLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public OrLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Or Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Or Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="OrLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            // A label control with no bound property is added before the limit properties so the
            // usage note heads the options group.
            EditorProperty[] p = GetLimitProperties();
            // The null argument gives a display-only entry with no property, so it is added
            // directly and never reaches the switch below, which reads Property.Name.
            EditorProperty ep = new EditorProperty(null);
            Label l = new Label();
            // 50 pixels gives room for the note to wrap across several lines at full width.
            l.Height = 50;
            ep.Flags |= PropertyFlags.FullWidth;
            l.Text = "To use the Or limit add two or more child limits to the node and if any one is valid then the Or limit is also valid.";
            ep.Control = l;
            importantProperties.Add(ep);

            for (int i = 0; i < p.Length; i++)
            {
                // The variable is reused for each limit property after the label entry has been
                // added.
                ep = p[i];
                switch (ep.Property.Name)
                {
                    case "CheckLastValidFirst":
                        ep.Tip = "When selected the Or limit will attempt to optimize the validation process by checking the child limit that was validated in a previous attempt first.";
                        // FullWidth is ORed so any base flags on this property are kept.
                        ep.Flags |= PropertyFlags.FullWidth;
                        importantProperties.Add(ep);
                        break;
                    default:
                        normalProperties.Add(ep);
                        break;
                }
            }

            return new PropertyGroup[]
            {
                new PropertyGroup("Options", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
