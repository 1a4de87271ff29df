/*
 * Lays out a script limit for the property editor in three groups: the script settings, the
 * Properties collection in a group of its own, and everything else. Language gets a two-item
 * drop-down list. The two script properties each get their own multiline fixed-font text editor,
 * so code can be typed straight into the form. Each call builds new controls and sets tips and
 * sort orders on the EditorProperty objects from GetLimitProperties.
 */
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinEditors;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    /// <summary>
    /// Provides a class for editing <see cref="ScriptLimit"/> objects.
    /// </summary>
    public class ScriptLimitEditor : SuperFormLimitEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptLimitEditor"/> class.
        /// </summary>
        /// <param name="documentEditor">The license definitions editor.</param>
        public ScriptLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
        {
            ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Script Limit.html?context";
            ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Script Limit.html";
        }

        /// <summary>
        /// Gets an array of objects used to manage the properties of the <see cref="ScriptLimit"/> shown in the <see cref="PropertyEditor"/>.
        /// </summary>
        /// <returns>An array of properties.</returns>
        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> importantProperties = new List<EditorProperty>();
            // This separate list puts the Properties collection under its own "Properties" group
            // instead of among the script settings.
            List<EditorProperty> sProperties = new List<EditorProperty>();
            List<EditorProperty> normalProperties = new List<EditorProperty>();

            foreach (EditorProperty p in GetLimitProperties())
            {
                switch (p.Property.Name)
                {
                    case "Properties":
                        p.Tip = "Collection of name/value pairs to make available to the script. The values can be accessed via the limit.Properties collection.";
                        p.FriendlyName = "Property";
                        sProperties.Add(p);
                        break;

                    case "Language":
                        ComboBox c = new ComboBox();
                        c.Items.Add("C#");
                        c.Items.Add("Visual Basic");
                        c.Width = 100;
                        // DropDownList style stops free typing, so only "C#" or "Visual Basic" can
                        // be chosen. AutoSize is set to false alongside the fixed width of 100.
                        c.DropDownStyle = ComboBoxStyle.DropDownList;
                        p.Control = c;
                        p.AutoSize = false;
                        p.SortOrder = 10;
                        importantProperties.Add(p);
                        break;

                    // Both script properties fall through to the same setup, and each gets its own
                    // text editor. The name check below then sets the tip and the sort position:
                    // 20 for ValidateScript and 30 for GrantedScript.
                    case "GrantedScript":
                    case "ValidateScript":
                        UltraTextEditor t = new UltraTextEditor();
                        t.Multiline = true;
                        t.Height = 100;
                        t.Font = FixedFont;
                        t.Scrollbars = ScrollBars.Both;
                        t.WordWrap = false;
                        p.Control = t;
                        importantProperties.Add(p);
                        if (p.Property.Name == "ValidateScript")
                        {
                            p.Tip = "The script to execute when the license is validated. The script has access to the following local variables: SuperFormContext context, ScriptLimit limit, SecureLicense license.";
                            p.SortOrder = 20;
                        }
                        else
                        {
                            p.Tip = "The script to execute after the license has been validated and is about to be granted. The script has access to the following local variables: SuperFormContext context, ScriptLimit limit, SecureLicense license.";
                            p.SortOrder = 30;
                        }
                        break;

                    // SortOrder 100 is well above the scripts' 20 and 30, so this option ranks
                    // after them.
                    case "ShouldPreCompile":
                        p.Tip = "Indicates if the scripts should be compiled and the resulting class embedded directly into the license. If not checked the script is compiled on the client machine.";
                        p.FriendlyName = "Pre-compile scripts";
                        p.SortOrder = 100;
                        importantProperties.Add(p);
                        break;

                    // Unmatched properties go to the third group with no tip or order set here.
                    default:
                        normalProperties.Add(p);
                        break;
                }
            }

            // The Script and Properties groups both pass true and only the catch-all group passes
            // false. The Properties group is returned even when it is empty.
            return new PropertyGroup[]
            {
                new PropertyGroup("Script", true, importantProperties.ToArray()),
                new PropertyGroup("Properties", true, sProperties.ToArray()),
                new PropertyGroup("Other Properties", false, normalProperties.ToArray()),
            };
        }
    }
}
