using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing design time and runtime limits.
    /// </summary>
    public class DesignOrRuntimeLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesignOrRuntimeLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public DesignOrRuntimeLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Designtime and Runtime Limits.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Designtime and Runtime Limits.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the limit shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            // Two designer options form the expanded "Designers" group; all other properties fall
            // to the collapsed group.
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                switch (p.Property.Name)
                {
                    case "HostNames":
                        // The friendly name differs from the property name HostNames; the rename
                        // is only a display label.
                        p.FriendlyName = "Application Names";
                        p.Tip = "Application file names to be considered designers when the host application does not explicitly provide designer licensing support.";
                        // Assignment replaces the base flags here, whereas DotNetCommandIsHost ORs
                        // FullWidth into its existing flags.
                        p.Flags = PropertyFlags.Important;
                        p.SortOrder = 10;
                        importantProperties.Add(p);
                        break;

                    case "DotNetCommandIsHost":
                        p.Tip = "Indicates if the command line build tools included with the .NET framework should be considered designers.";
                        p.FriendlyName = ".NET Build Tools Are Designers";
                        p.SortOrder = 20;
                        // Full width gives the long friendly name the whole row.
                        p.Flags |= PropertyFlags.FullWidth;
                        importantProperties.Add(p);
                        break;
                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            return new PropertyGroup[]
            {
                new PropertyGroup("Designers", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
