/*
 * Builds the editor for an upgrade limit in two passes. First it reflects over SerialNumberInfo's
 * public instance properties and turns six named ones into entries whose names carry a
 * "SerialNumberInfo." prefix. Then it sorts the limit's own properties, leaving out the
 * SerialNumberInfo property itself. An explanatory label heads "Upgrade Settings", and the sort
 * orders interleave the two sources, so the mask (11) and extensions option (12) sit between
 * Prefix (10) and MinSeed (20). The character set is edited through a button that opens a dialog
 * on the limit's SerialNumberInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinGrid;
using ZaltaVex.AppDom.v3;
using System.Windows.Forms;
using System.Reflection;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class UpgradeLimitEditor: SimpleLimitEditor
	{
		public UpgradeLimitEditor(DocumentEditor documentEditor)
            : base(documentEditor)
        {
			ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Upgrade Limit.html?context";
			ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Upgrade Limit.html";
		}

        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> important = new List<EditorProperty>();
            List<EditorProperty> advanced = new List<EditorProperty>();

            // This entry has no property and carries only the label. SortOrder 0 puts it ahead of
            // every other entry in the group, and it gets the FullWidth flag.
            var infoProp = new EditorProperty(null);
            var label = new System.Windows.Forms.Label();
            label.Text = "The following settings are used to validate the serial number of the previous version of the software that the user is upgrading from.";
            label.Height = 40;
            infoProp.Control = label;
            infoProp.SortOrder = 0;
            infoProp.Flags |= PropertyFlags.FullWidth;
            important.Add(infoProp);

            // Any public property of SerialNumberInfo whose name is not in this switch is skipped
            // and appears in neither group.
            foreach (var serialProp in typeof(SerialNumberInfo).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var prop = new EditorProperty(serialProp);
                // Prefixing with the parent property's name marks the entry as a member of the
                // limit's SerialNumberInfo rather than of the limit itself.
                prop.PropertyName = "SerialNumberInfo." + serialProp.Name;

                switch (serialProp.Name)
                {
                    case "Prefix":
                        prop.Tip = "The serial number prefix used when generating the previous version's serial numbers.";
                        prop.SortOrder = 10;
                        // Only the prefix also gets UpperCase. The other serial entries get no
                        // extra flags here.
                        prop.Flags |= PropertyFlags.Important | PropertyFlags.UpperCase;
                        important.Add(prop);
                        break;
                    case "MinSeed":
                        prop.Tip = "The minimum serial number seed of the previous version.";
                        prop.SortOrder = 20;
                        important.Add(prop);
                        break;
                    case "MaxSeed":
                        prop.Tip = "The maximum serial number seed of the previous version.";
                        prop.SortOrder = 21;
                        important.Add(prop);
                        break;
                    case "Step":
                        prop.Tip = "The serial step value of the previous version.";
                        prop.SortOrder = 22;
                        important.Add(prop);
                        break;
                    case "Algorithm":
                        prop.Tip = "The code algorithm used to generate the previous version's serial numbers.";
                        prop.SortOrder = 30;
                        important.Add(prop);
                        break;
                    case "CharacterSet":
                        prop.Tip = "The characters to used when generating serial numbers for the previous version.";
                        prop.SortOrder = 40;
                        prop.AutoSize = false;
                        // Instead of a value field, this entry shows a 150-pixel button with no
                        // label that opens the character set dialog through btn_Click. NoAutoMap
                        // is set on it as well.
                        prop.Flags |= PropertyFlags.NoAutoMap;
                        var btn = new Elrora.Shared.SkinnedButton();
                        btn.Text = "Character Set";
                        btn.Click+=btn_Click;
                        btn.Width = 150;
                        prop.Control = btn;
                        prop.ShowLabel = false;
                        important.Add(prop);
                        break;
                }
            }

            foreach (var prop in GetLimitProperties())
            {
                switch (prop.Property.Name)
                {
                    // This is skipped because its members were already added one by one above.
                    // Without this case the default branch would also add it to "Other
                    // Properties".
                    case "SerialNumberInfo":
                        break;
                    case "SerialNumberMask":
                        prop.Tip = "Mask to use for the serial number field in the upgrade form. An X represents any character, a C represents any character from the character set chosen in the license.";
                        prop.SortOrder = 11;
                        prop.Flags |= PropertyFlags.Important;
                        // The mask entry passes through ProcessMaskProperty before it joins the
                        // group.
                        ProcessMaskProperty(prop);
                        important.Add(prop);
                        break;
                    case "OriginalUsedExtensions":
                        prop.Tip = "Select if the original license supported license extensions by entering a code. Used to automatically generate a serial number mask.";
                        prop.SortOrder = 12;
                        prop.Flags |= PropertyFlags.Important;
                        important.Add(prop);
                        break;
                    // This gets a tip but, like the default case, goes among the advanced
                    // properties.
                    case "SerialNumber":
                        prop.Tip = "The serial number of the previous version. Normally this is collected when the software is registered and should not be modified here.";
                        advanced.Add(prop);
                        break;
                    default:
                        advanced.Add(prop);
                        break;
                }
            }

            return new PropertyGroup[]
            {
                new PropertyGroup("Upgrade Settings", true, important.ToArray()),
                new PropertyGroup("Other Properties", false, advanced.ToArray())
            };

        }

        void btn_Click(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if the current limit is not an UpgradeLimit.
            // The dialog result is ignored, so any change comes only from what the form does to
            // the SerialNumberInfo it was given.
            using (CharacterSetEditorForm frm = new CharacterSetEditorForm(((UpgradeLimit)Limit).SerialNumberInfo))
            {
                frm.ShowDialog(this);
            }
        }

        
    }
}
