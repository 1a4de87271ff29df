using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="SessionsLimit"/> objects.
    /// </summary>
    public class SessionsLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SessionsLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public SessionsLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Sessions Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Sessions Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="SessionsLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            // Allowed and Timeout form the expanded "Session Options" group; neither has a
            // SortOrder, so their order follows the base defaults.
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                switch (p.Property.Name)
                {
                    case "Allowed":
                        p.Tip = "The maximum number of concurrent sessions the same website.";
                        // Assignment replaces the base flags, while Timeout keeps its flags
                        // unchanged.
                        p.Flags = PropertyFlags.Important;
                        importantProperties.Add(p);
                        break;

                    case "Timeout":
                        // The timeout is in seconds, while the tip's ASP.NET comparison is in
                        // minutes: the 20 minute default equals 1200 seconds.
                        p.Tip = "The time in seconds since the last time a session is used by the same user before it becomes available again for another user.\r\n\r\nThis value should not exceed the ASP.NET Session timeout which is 20 minutes by default.";
                        importantProperties.Add(p);
                        break;

                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            return new PropertyGroup[]
            {
                new PropertyGroup("Session Options", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
