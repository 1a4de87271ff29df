using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="ServiceLimit"/> objects.
    /// </summary>
    public class ServiceLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public ServiceLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Service Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Service Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="ServiceLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            // Properties are sorted into two buckets: the ones handled by name below form the
            // expanded "Service Options" group, and everything else falls into the collapsed
            // "Other Properties" group.
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach(EditorProperty p in GetLimitProperties())
            {
                // Matching is by property name string, so renaming a property on the limit
                // silently moves it to "Other Properties" without a compile error.
                switch(p.Property.Name)
                {
                    case "Allowed":
                        p.Tip = "Indicates how the software should be used on a service.";
                        // Assignment replaces any flags the base supplied, whereas ServiceNames
                        // below ORs FullWidth into its existing flags.
                        p.Flags = PropertyFlags.Important;
                        // Sort orders are spaced by ten so new options can be slotted between
                        // Allowed and ServiceNames without renumbering.
                        p.SortOrder = 10;
                        importantProperties.Add(p);
                        break;

                    case "ServiceNames":
                        p.Tip = "Application file names to be considered as services when the service state cannot be determined by the runtime environment.";
                        p.FriendlyName = "Service Name";
                        p.SortOrder = 20;
                        p.Flags |= PropertyFlags.FullWidth;
                        importantProperties.Add(p);
                        break;

                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            // The first group is created expanded and the second collapsed, judging by the boolean
            // passed to each.
            return new PropertyGroup[]
            {
                new PropertyGroup("Service Options", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
