/*
 * Sorts a trial limit's properties into two groups for the editor. Settings shown on the trial
 * form go to Form Properties with tips, display names and sort orders. Everything else, including
 * the trial terms, goes to Other Properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinEditors;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class TrialLimitEditor : SuperFormLimitEditor
	{
		public TrialLimitEditor(ZaltaVex.AppDom.v3.DocumentEditor documentEditor) : base(documentEditor)
		{
			this.InitializeComponent();

			this.ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Trial Limit.html?context";
			this.ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Trial Limit.html";
		}

        private void InitializeComponent()
        {
        }

		protected override PropertyGroup[] GetPropertyGroups()
		{
			List<EditorProperty> formProperties = new List<EditorProperty>();
			List<EditorProperty> otherProperties = new List<EditorProperty>();

			// Every limit property lands in exactly one of the two lists; none is dropped.
			foreach (EditorProperty property in this.GetLimitProperties())
			{
				switch (property.Property.Name)
				{
					case "ShouldShowForm":
						property.SortOrder = 10;
						// Plain assignment replaces any flags the property already had, as it also
						// does for BitmapResource, PurchaseUrl and InfoResource, whereas ShowOnce
						// and LogoResource use |= and keep theirs.
						property.Flags = PropertyFlags.Important;
						property.Tip = "Select when the trial form should be displayed.";
						formProperties.Add(property);
						break;
					case "ShowOnce":
						// Sort order 11 and the Indent flag place this option directly under
						// Should Show Form (10), which its tip says it qualifies.
						property.SortOrder = 11;
						property.FriendlyName = "Show once per session";
						property.Tip = "When Should Show Form indicates the form should be displayed, indicates that the trial form should only be displayed once per session.";
						property.Flags |= PropertyFlags.Indent;
						formProperties.Add(property);
						break;
					case "LogoResource":
						// LogoResource and BitmapResource share 12, just as ContinueDelay and
						// ShowRegisterIfAvailable share 15; the order within each pair is not set
						// here.
						property.SortOrder = 12;
						property.Flags |= PropertyFlags.Important;
						formProperties.Add(property);
						break;
					case "BitmapResource":
						property.SortOrder = 12;
						property.Flags = PropertyFlags.Important | PropertyFlags.Resource | PropertyFlags.Url | PropertyFlags.Image;
						property.Tip = "Address of an image to display in the main section of the trial form. The image should be 482x389 and may contain transparency.";
						formProperties.Add(property);
						break;
					case "PurchaseUrl":
						property.SortOrder = 13;
						property.Flags = PropertyFlags.Important | PropertyFlags.Url;
						property.Tip = "URL where a fully licensed version of the product can be purchased.";
						formProperties.Add(property);
						break;
					case "ContinueDelay":
						property.SortOrder = 15;
						property.Tip = "The number of seconds that the \"Try\" button should be disabled before allowing the user to continue in trial mode.";
						formProperties.Add(property);
						break;
					case "HideExtendButton":
						property.SortOrder = 16;
						property.FriendlyName = "Hide \"Extend\" button";
						property.Tip = "When the trial is limited by a time or use limit that can be extended, selecting this option will hide the Extend button and will require the user to type F6 to show the extension options.";
						formProperties.Add(property);
						break;
					// CustomForm keeps its incoming sort order, flags and tip.
					case "CustomForm":
						formProperties.Add(property);
						break;
					case "ShowRegisterIfAvailable":
						property.SortOrder = 15;
						property.FriendlyName = "Show \"Register\" button";
						property.Tip = "Show the \"Register\" button if the license contains a registration limit.";
						formProperties.Add(property);
						break;
					case "Terms":
						// Terms gets a 100-pixel multiline editor with both scrollbars that stays
						// in edit mode, and it goes to Other Properties rather than to the form
						// group.
						UltraTextEditor terms = new UltraTextEditor();
						terms.Multiline = true;
						terms.Scrollbars = ScrollBars.Both;
						terms.Height = 100;
						terms.AlwaysInEditMode = true;
						property.Control = terms;
						property.Tip = "Description of the trial terms.";
						otherProperties.Add(property);
						break;
					case "InfoResource":
						// At 21, InfoResource sorts after every other ordered form property.
						property.SortOrder = 21;
						property.Flags = PropertyFlags.ResourceOrUrl;
						property.Tip = "URL where additional information about the trial or product can be found.";
						formProperties.Add(property);
						break;
					case "DontShowIfFormAlreadyShown":
						property.Tip = "Indicates if the trial form should be suppressed if another form has already been shown";
						property.FriendlyName = "Don't show if another form has been shown";
						otherProperties.Add(property);
						break;
					// Any property not named above falls through to Other Properties with its
					// settings unchanged.
					default:
						otherProperties.Add(property);
						break;
				}
			}

			return new PropertyGroup[] {
										   new PropertyGroup("Form Properties", true, formProperties.ToArray()),
										   new PropertyGroup("Other Properties", false, otherProperties.ToArray()),
									   };
		}
	}
}
