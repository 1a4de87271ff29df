/*
 * Sorts a time server limit's properties into two groups for editing: Addresses and
 * AllowedDifference go to a leading options group with tips and sort positions, and every other
 * property goes to the second group. No grid is built, so every entry comes from
 * GetLimitProperties.
 */
using System;
using System.Collections.Generic;
using ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class TimeServerLimitEditor : SimpleLimitEditor
	{
		/// <summary>
		/// There is no InitializeComponent call because the editor creates no controls of its own;
		/// it only sets the help topics.
		/// </summary>
		public TimeServerLimitEditor(ZaltaVex.AppDom.v3.DocumentEditor documentEditor) : base(documentEditor)
		{
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Time Server Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Time Server Limit.html";
		}

        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> importantGroup = new List<EditorProperty>();
            List<EditorProperty> otherGroup = new List<EditorProperty>();

            foreach (EditorProperty editorProp in this.GetLimitProperties())
            {
                switch (editorProp.Property.Name)
                {
                    case "Addresses":
                        // Only Addresses gets the Important flag and a friendly name, and its
                        // SortOrder of 10 against AllowedDifference's 20 fixes their relative
                        // order within the group.
                        editorProp.Flags |= PropertyFlags.Important;
                        editorProp.Tip = "The list of SNTP time servers to use for validating the system clock. If blank uses the default NIST servers.";
                        editorProp.SortOrder = 10;
                        editorProp.FriendlyName = "SNTP Server Address";
                        importantGroup.Add(editorProp);
                        break;
                    case "AllowedDifference":
                        editorProp.Tip = "The amount of time in seconds that the clock can be different from the reported time on the time server.";
                        editorProp.SortOrder = 20;
                        importantGroup.Add(editorProp);
                        break;
                    // Any other property name falls through to Other Properties.
                    default:
                        otherGroup.Add(editorProp);
                        break;
                }
            }
            return new PropertyGroup[] {
				new PropertyGroup("Time Server Options", true, importantGroup.ToArray()),
				new PropertyGroup("Other Properties", false, otherGroup.ToArray())
			};
        }
	}
}
