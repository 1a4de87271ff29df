/*
 * Sets up the editor for a beta limit on top of SuperFormLimitEditor, so the properties it
 * receives already carry that class's logo and custom form settings. Four known properties go into
 * an "Options" group, where sort orders 10 to 40 fix their sequence, and the message gets a
 * multi-line text box. Everything else, including the logo and custom form entries, falls to
 * "Other Properties" because the switch has no case for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinGrid;
using ZaltaVex.AppDom.v3;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class BetaLimitEditor: SuperFormLimitEditor
	{
		public BetaLimitEditor(DocumentEditor documentEditor)
            : base(documentEditor)
        {
			ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Beta Limit.html?context";
			ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Beta Limit.html";
		}

        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> important = new List<EditorProperty>();
            List<EditorProperty> advanced = new List<EditorProperty>();

            foreach (var prop in GetLimitProperties())
            {
                switch (prop.Property.Name )
                {
                    case "Message":
                        prop.SortOrder = 10;
                        prop.Tip = "The message to display when the beta has expired.";
                        // Combining with |= keeps flags the base classes already placed on the
                        // property and adds Important.
                        prop.Flags |= PropertyFlags.Important;
                        // The expiry message gets its own control in place of the default one: a
                        // 100-pixel-high text box that wraps, scrolls both ways and takes Enter
                        // and Tab keystrokes as text.
                        var txt = new UltraTextEditor();
                        txt.Multiline = true;
                        txt.Height = 100;
                        txt.Scrollbars = ScrollBars.Both;
                        txt.WordWrap = true;
                        txt.AcceptsReturn = true;
                        txt.AcceptsTab = true;

                        prop.Control = txt;

                        important.Add(prop);
                        break;
                    case "UpdateUrl":
                        prop.SortOrder = 20;
                        prop.Tip = "The address where an update to the beta or the final release may be obtained.";
                        prop.FriendlyName = "Update URL";
                        prop.Flags |= PropertyFlags.Important;
                        important.Add(prop);
                        break;
                    // ShouldShowForm and BrowseUpdate join the important group without gaining the
                    // Important flag, so they keep whatever flags they arrived with.
                    case "ShouldShowForm":
                        prop.Tip = "Indicates if a form should be displayed when the beta has expired or if the license should just fail.";
                        prop.SortOrder = 30;
                        important.Add(prop);
                        break;
                    case "BrowseUpdate":
                        prop.Tip = "Indicates if the web page indicated by Update URL should be displayed embedded directly on the form in place of the Message, otherwise a link to the page will be displayed on the form.";
                        prop.SortOrder = 40;
                        important.Add(prop);
                        break;
                    default:
                        advanced.Add(prop);
                        break;
                }
            }

            return new PropertyGroup[]
            {
                new PropertyGroup("Options", true, important.ToArray()),
                new PropertyGroup("Other Properties", false, advanced.ToArray())
            };
        }
    }
    
}
