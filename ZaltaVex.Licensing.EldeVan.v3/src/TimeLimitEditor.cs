/*
 * Regroups the base editor's properties for a time limit. Five time-related properties are
 * replaced by a single time control, and the rest of the base's second group moves to Other
 * Properties. The base's first group is kept as it is, except for a new tip on ExtensionAmount.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class TimeLimitEditor : ExtendableLimitEditor
	{
		public TimeLimitEditor(ZaltaVex.AppDom.v3.DocumentEditor documentEditor) : base(documentEditor)
		{
			this.InitializeComponent();

			this.ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Time Limit.html?context";
			this.ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Time Limit.html";
		}

        private void InitializeComponent()
        {
        }

		protected override PropertyGroup[] GetPropertyGroups()
		{
			// The code below needs the base to return at least two groups: it reads index 0 for
			// the extension settings and index 1 for the remaining limit properties.
			PropertyGroup[] groups = base.GetPropertyGroups();

			List<EditorProperty> optionsProperties = new List<EditorProperty>();
			List<EditorProperty> otherProperties = new List<EditorProperty>();

			EditorProperty timeProperty = new EditorProperty(null);
			timeProperty.FriendlyName = "Time";
			TimeLimitEditorControl timeControl = new TimeLimitEditorControl();
			timeControl.ShowExtensions = false;
			timeControl.Width = 160;
			timeProperty.Flags |= PropertyFlags.Important;
			// This one control stands in for AbsoluteDate, MaxTime, Time, TimeInDays and
			// TimeLimitType, which the loop below drops.
			timeProperty.Control = timeControl;
			timeProperty.AutoSize = false;
			optionsProperties.Add(timeProperty);

			foreach (EditorProperty property in groups[1].Properties)
			{
				switch (property.Property.Name)
				{
					case "AbsoluteDate":
					case "MaxTime":
					case "Time":
					case "TimeInDays":
					case "TimeLimitType":
						break;
					default:
						otherProperties.Add(property);
						break;
				}
			}

			foreach (EditorProperty property in groups[0].Properties)
			{
				switch (property.Property.Name)
				{
					case "ExtensionAmount":
						property.Tip = "The time in seconds to extend the time limit when extended.";
						break;
				}
			}

			// Check for auto trialness
			if (this.Limit.LimitId.StartsWith("ZaltaVexAutoTrialTimeLimit"))
			{
				// A limit whose id starts with the auto-trial prefix gets a full-width red warning
				// label, with sort order -1 so it sorts ahead of properties with higher orders.
				Label label = new Label();
				label.Text = "This license was signed with a trial version of ZaltaVex Licensing. Licenses created during the evaluation expire after 3 days.";
				label.ForeColor = System.Drawing.Color.Red;
				label.AutoSize = false;
				label.Height = 50;

				EditorProperty warningProperty = new EditorProperty(null);
				warningProperty.Control = label;
				warningProperty.Flags |= PropertyFlags.FullWidth | PropertyFlags.NoAutoMap;
				warningProperty.SortOrder = -1;
				optionsProperties.Add(warningProperty);
			}

			return new PropertyGroup[] {
				new PropertyGroup("Time Options", true, optionsProperties.ToArray()),
				groups[0],
				new PropertyGroup("Other Properties", false, otherProperties.ToArray()),
			};
		}
	}
}
