/*
 * Sets up the property editor for an application limit. It sorts the limit's properties into two
 * groups: AllowedInstances gets a tip and the Important flag and goes into "Application Options",
 * and every other property goes into "Other Properties". The input list comes from
 * GetLimitProperties in SimpleLimitEditor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinGrid;
using ZaltaVex.AppDom.v3;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ApplicationLimitEditor : SimpleLimitEditor
	{
		public ApplicationLimitEditor(DocumentEditor documentEditor)
            : base(documentEditor)
        {
			ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Application Limit.html?context";
			ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Application Limit.html";
		}

        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> important = new List<EditorProperty>();
            List<EditorProperty> advanced = new List<EditorProperty>();

            foreach (var prop in GetLimitProperties())
            {
                switch (prop.Property.Name)
                {
                    case "AllowedInstances":
                        prop.Tip = "The number of instances allowed to run on the same machine.";
						// This assigns rather than combining with |=, so any flags the property
						// already had are replaced by Important alone.
						prop.Flags = PropertyFlags.Important;
                        important.Add(prop);
                        break;
                    default:
                        advanced.Add(prop);
                        break;
                }
            }

            // The order of this array sets the order the groups are returned in. If no other
            // properties exist, an "Other Properties" group with no entries is still returned.
            return new PropertyGroup[]
            {
                new PropertyGroup("Application Options", true, important.ToArray()),
                new PropertyGroup("Other Properties", false, advanced.ToArray())
            };
        }

        
    }

}
