/*
 * Lays out the editor for a floating limit. Machine count, port, isolation and asynchronous-check
 * settings go into "Floating Options", ordered by sort values 10 to 31. Every other property, the
 * two timeouts included, goes into "Other Properties". A button with no backing property is
 * appended to the first group. Clicking it passes the current limit to the open LicenseDocument's
 * CreateNetworkMonitor, and the document editor given to the constructor supplies both the
 * document and that limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;
using Infragistics.Win.UltraWinGrid;
using ZaltaVex.AppDom.v3;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class FloatingLimitEditor : SimpleLimitEditor
	{
		public FloatingLimitEditor(DocumentEditor documentEditor)
            : base(documentEditor)
        {
			ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Floating Limit.html?context";
			ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Floating Limit.html";
		}

        protected override PropertyGroup[] GetPropertyGroups()
        {
            List<EditorProperty> important = new List<EditorProperty>();
            List<EditorProperty> advanced = new List<EditorProperty>();

            foreach (var prop in GetLimitProperties())
            {
                switch (prop.Property.Name)
                {
                    case "Machines":
                        prop.Flags |= PropertyFlags.Important;
                        prop.Tip = "The maximum number of machines allowed to use the software on a network.";
                        prop.SortOrder = 10;
                        important.Add(prop);
                        break;
                    case "Port":
                        prop.Tip = "The network port to use for communications between machines.";
                        prop.SortOrder = 20;
                        important.Add(prop);
                        break;
                    // Sort orders 21 and 22 place the isolation key directly before the
                    // serial-number option, which is also the one entry here given the Indent
                    // flag.
                    case "IsolationKey":
                        prop.SortOrder = 21;
                        prop.Tip = "A unique key used to isolate machine counts. The network monitor will maintain a separate account for each isolation key.";
                        important.Add(prop);
                        break;
                    case "IsolateBySerialNumber":
                        prop.SortOrder = 22;
                        prop.Flags |= PropertyFlags.Indent;
                        prop.Tip = "Indicates if the the serial number should be used as the isolation key. When not selected the LicenseId will be used.";
                        important.Add(prop);
                        break;
                    case "DelayValidation":
                        prop.Tip = "Indicates if the connection and authorization request to the network monitor should occur asynchronously allowing the license to be validated quickly. If the machine limit is reached an exception will be thrown.";
                        prop.FriendlyName = "Acquire license from network asynchronously";
                        prop.SortOrder = 30;
                        important.Add(prop);
                        break;
                    // Sort order 31 puts this right after DelayValidation at 30. It gets a
                    // friendly name but no tip.
                    case "SkipDelayedIfPending":
                        prop.SortOrder = 31;
                        prop.FriendlyName = "Skip asynchronous check if pending";
                        important.Add(prop);
                        break;
                    // The two timeout cases differ from the default branch only by setting a tip;
                    // both still end up in the advanced group.
                    case "CheckTimeout":
                        prop.Tip = "The amount of time in seconds to wait for responses from other machines on the network.";
                        advanced.Add(prop);
                        break;
                    case "RemoteUseTimout":
                        prop.Tip = "The amount of time in seconds since the last notice from a remote machine before licenses used on that machine are considered available again.";
                        advanced.Add(prop);
                        break;
                    default:
                        advanced.Add(prop);
                        break;
                }
            }

            // Passing null makes an entry bound to no limit property; it exists only to host the
            // button. Each call to GetPropertyGroups builds a fresh button with its own Click
            // subscription.
            var createMonitorButton = new EditorProperty(null);
            createMonitorButton.Control = new Elrora.Shared.SkinnedButton();
            createMonitorButton.Control.Text = "Create Network Monitor";
            createMonitorButton.Control.Click += CreateMonitorClick;
            createMonitorButton.Control.Width = 200;
            createMonitorButton.ShowLabel = false;
            // Sort order 100 is higher than any other value in this group, where the highest is
            // 31, so the button comes last. It shows no label and has AutoSize off alongside its
            // explicit 200-pixel width.
            createMonitorButton.SortOrder = 100;
            createMonitorButton.AutoSize = false;
            important.Add(createMonitorButton);


            return new PropertyGroup[]
            {
                new PropertyGroup("Floating Options", true, important.ToArray()),
                new PropertyGroup("Other Properties", false, advanced.ToArray())
            };

           
        }

        /// <summary>
        /// Limit as FloatingLimit yields null when the current limit is of another type, and that
        /// null is what reaches CreateNetworkMonitor. The cast to LicenseDocument throws
        /// InvalidCastException if the document is not one.
        /// </summary>
        void CreateMonitorClick(object sender, EventArgs e)
        {
            ((LicenseDocument)DocumentEditor.Document).CreateNetworkMonitor(Limit as FloatingLimit, null);
        }
    }

    
}
