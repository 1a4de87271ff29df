using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="DomainNameLimit"/> objects.
    /// </summary>
    public class DomainNameLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DomainNameLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public DomainNameLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Domain Name Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Domain Name Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="DomainNameLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            // The single Domains list becomes the expanded "Domains" group; all other properties
            // go to the collapsed group.
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                switch (p.Property.Name)
                {
                    case "Domains":
                        // The tip documents two match forms: wildcard patterns and entries
                        // prefixed with '#' that are treated as regular expressions.
                        p.Tip = "The list of domains that the software can be used on. Use wildcards to match multiple domains or use the '#' prefix to indicate the entry is a regular expression.";
                        // The singular friendly name reads as a label for each entry of the list.
                        p.FriendlyName = "Domain Name";
                        // Assignment replaces any flags the base editor already set on this
                        // property.
                        p.Flags = PropertyFlags.Important;
                        importantProperties.Add(p);
                        break;

                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            return new PropertyGroup[]
            {
                new PropertyGroup("Domains", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
