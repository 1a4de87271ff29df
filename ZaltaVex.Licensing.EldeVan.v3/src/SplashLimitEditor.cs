/*
 * Groups a splash limit's properties for the property editor. GetPropertyGroups moves five named
 * properties into "Form Properties", adding tips, display names and sort positions to most of
 * them. The rest go to "Other Properties". The class derives from SuperFormLimitEditor rather than
 * SimpleLimitEditor, the same base that the script limit editor uses.
 */
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="SplashLimit"/> objects.
    /// </summary>
    public class SplashLimitEditor : SuperFormLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SplashLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public SplashLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Splash Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Splash Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="SplashLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                switch(p.Property.Name)
                {
                    case "SplashResource":
                        p.Tip = "Address of the image to display on the splash form. Can refer to an embedded license resource, an assembly resource or an image located on a web server.";
                        p.SortOrder = 10;
                        p.FriendlyName = "Splash Resource";
                        // The |= adds both Important and Image to whatever flags the property
                        // already has, rather than replacing them.
                        p.Flags |= PropertyFlags.Important | PropertyFlags.Image;
                        importantProperties.Add(p);
                        break;

                    case "ContinueDelay":
                        // SortOrder 15 places the continue delay between SplashResource (10) and
                        // ShowFirstTimeOnly (30).
                        p.SortOrder = 15;
                        p.Tip = "The number of seconds that the \"Continue\" button should be disabled before allowing the user to close the form.";
                        importantProperties.Add(p);
                        break;

                    case "ShowFirstTimeOnly":
                        p.Tip = "Indicates if the splash form should only be displayed the first time the software is used on the machine.";
                        p.SortOrder = 30;
                        importantProperties.Add(p);
                        break;

                    case "ShowOnce":
                        p.Tip = "Indicates that the splash form should only be displayed once per application launch.";
                        // ShowOnce takes SortOrder 40, after ShowFirstTimeOnly, and its display
                        // name is changed to state its per-session scope.
                        p.SortOrder = 40;
                        p.FriendlyName = "Show once per session";
                        importantProperties.Add(p);
                        break;

                    case "CustomForm":
                        // CustomForm joins the group with no tip, name, flags or sort order set
                        // here, so it keeps whatever values the property already had.
                        importantProperties.Add(p);
                        break;

                    default:
                        // All other properties go to the second group unchanged.
                        normalProperties.Add(p);
                        break;
                }
            }

            // The two-group array is returned even when a group is empty.
            return new PropertyGroup[]
            {
                new PropertyGroup("Form Properties", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
