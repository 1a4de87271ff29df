/*
 * Sets up how the property editor shows a license server limit. Six named properties get tips, and
 * some get display names and sort positions, before going into a "Server Options" group. Every
 * other property goes into "Other Properties" unchanged. Related settings get adjacent SortOrder
 * values, so a dependent option is numbered one past the option it follows. No state is kept
 * between calls; each call sets these values on the EditorProperty objects returned by
 * GetLimitProperties.
 */
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using System.Collections.Generic;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="LicenseServerLimit"/> objects.
    /// </summary>
    public class LicenseServerLimitEditor : SimpleLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseServerLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public LicenseServerLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/License Server Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/License Server Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="LicenseServerLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                switch (p.Property.Name)
                {
                    case "Servers":
                        p.Tip = "Pipe (|) separated list of servers to contact during validation. Only the first server to be contacted successfully will be tried.";
                        // The |= adds Important while keeping any flags the property already has.
                        // Servers is the only property in this group that is flagged Important
                        // here.
                        p.Flags |= PropertyFlags.Important;
                        p.SortOrder = 10;
                        importantProperties.Add(p);
                        break;

                    // DelayValidation gets SortOrder 20, which places it between Servers (10) and
                    // SkipDelayedIfPending (21).
                    case "DelayValidation":
                        p.Tip = "Indicates if the validation check with the server should occur asynchronously allowing the license to be validated quickly. If the server cannot be reached or returns a validation failure message an exception will be thrown.";
                        p.FriendlyName = "Check server asynchronously";
                        p.SortOrder = 20;
                        importantProperties.Add(p);
                        break;

                    case "SkipDelayedIfPending":
                        // SortOrder 21 is one above DelayValidation's 20, and the Indent flag is
                        // added on top of any existing flags.
                        p.SortOrder = 21;
                        p.Flags |= PropertyFlags.Indent;
                        p.FriendlyName = "Skip check if pending";
                        importantProperties.Add(p);
                        break;

                    case "IsPeriodic":
                        p.Tip = "Indicates that the server only needs to be checked periodically.";
                        p.SortOrder = 30;
                        p.FriendlyName = "Only check periodically";
                        importantProperties.Add(p);
                        break;

                    // SortOrder 31 follows IsPeriodic's 30. No friendly name is assigned, so the
                    // property keeps its existing one.
                    case "CachePeriodLength":
                        p.Tip = "The time in hours between license checks when the license is only checked periodically.";
                        p.SortOrder = 31;
                        importantProperties.Add(p);
                        break;

                    // AllowedFailures takes SortOrder 40, the highest value in this group.
                    case "AllowedFailures":
                        p.Tip = "When the licensed software is hosted in a long running process such an ASP.NET site or Windows Service, this value indicates how many times the connection to the server can fail after the first successful validation without throwing an exception.";
                        p.SortOrder = 40;
                        importantProperties.Add(p);
                        break;

                    // Anything not matched above goes into the second group with no tip, name,
                    // flag or order set here.
                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            // The first group's constructor flag is true and the catch-all group's is false, the
            // same pattern the other limit editors here use.
            return new PropertyGroup[]
            {
                new PropertyGroup("Server Options", true, importantProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
