using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="VersionLimit"/> objects.
    /// </summary>
    public class VersionLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VersionLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public VersionLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Version Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Version Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="VersionLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            // Minimum and Maximum go into the expanded "Options" group; every other limit property
            // lands in the collapsed "Other Properties" group.
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                // Names must match the limit's property names exactly; an unmatched name falls
                // through to the default branch.
                switch (p.Property.Name)
                {
                    case "Minimum":
                        p.Tip = "The minimum assembly version allowed.";
                        // Plain assignment discards any flags already set on the property by the
                        // base editor.
                        p.Flags = PropertyFlags.Important;
                        // Minimum sorts before Maximum (10 then 20) so the range reads low to
                        // high.
                        p.SortOrder = 10;
                        importantProperties.Add(p);
                        break;

                    case "Maximum":
                        p.Tip = "The maximum assembly version allowed.";
                        p.Flags = PropertyFlags.Important;
                        p.SortOrder = 20;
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
    }
}
