/*
 * Arranges a publisher limit's properties for the property editor. GetPropertyGroups walks the
 * properties from GetLimitProperties, gives four of them tips and sort positions, and puts them in
 * "Publisher Options". Any other property goes to "Other Properties" untouched.
 */
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="PublisherLimit"/> objects.
    /// </summary>
    public class PublisherLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PublisherLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public PublisherLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Publisher Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Publisher Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="PublisherLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                // The case order differs from the SortOrder values: PublisherName gets 10 and
                // PublicKeyToken 20. The name therefore has the lower sort position whatever order
                // GetLimitProperties yields them in.
                switch (p.Property.Name)
                {
                    case "PublicKeyToken":
                        p.Tip = "The public name token obtained from the publisher.";
                        // Assigning Important replaces any flags already set on this property
                        // rather than adding to them.
                        p.Flags = PropertyFlags.Important;
                        p.SortOrder = 20;
                        importantProperties.Add(p);
                        break;

                    case "PublisherName":
                        p.Tip = "The display name of the publisher. Used only for error reports.";
                        p.Flags = PropertyFlags.Important;
                        p.SortOrder = 10;
                        importantProperties.Add(p);
                        break;

                    // ForceStrongNameVerification and CheckOnce keep their existing flags and take
                    // 30 and 31, which puts them after the two identity properties.
                    case "ForceStrongNameVerification":
                        p.Tip = "Forces strong name verification of the assemblies with the given public name token even if they are explicitly excluded from validation by machine policy.";
                        p.SortOrder = 30;
                        importantProperties.Add(p);
                        break;

                    case "CheckOnce":
                        p.Tip = "Only checks for a valid publisher once per session, otherwise the publisher is checked each time the license is validated.";
                        p.SortOrder = 31;
                        importantProperties.Add(p);
                        break;

                    // A property whose name matches none of the four cases is added without any
                    // changes.
                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            // The returned array always holds exactly two groups, even when one of them is empty.
            return new PropertyGroup[]
            {
                new PropertyGroup("Publisher Options", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
