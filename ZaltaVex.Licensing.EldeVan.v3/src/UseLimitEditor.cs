/*
 * Lays out the use-limit editor on top of the two groups from ExtendableLimitEditor. The
 * constructor sets the ContextHelp and ReferenceHelp strings. GetPropertyGroups takes the
 * non-extension properties, sets tips, sort orders, display names and flags on the known use-limit
 * ones, and collects them in a "Usage Options" group. Any property it does not recognise stays in
 * "Other Properties". The base extension group is passed through in the middle, with only a tip
 * added to ExtensionAmount.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using garrovel = global::ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class UseLimitEditor : ExtendableLimitEditor
	{
		public UseLimitEditor( DocumentEditor documentEditor ) : base( documentEditor )
		{
            this.ContextHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Editors/Use Limit.html?context";
            this.ReferenceHelp = "ms-help://ZaltaVex/DLXL/3/html/Reference/Limits/Use Limit.html";
		}

        protected override PropertyGroup[] GetPropertyGroups()
        {
            // The base returns the extension group at index 0 and the remaining properties at
            // index 1.
            PropertyGroup[] allProps = base.GetPropertyGroups( );

            List<EditorProperty> important = new List<EditorProperty>( );
            List<EditorProperty> other = new List<EditorProperty>( );

            foreach( EditorProperty p in allProps[1].Properties )
            {
                switch( p.Property.Name )
                {
                    // MaxUses is matched but added to neither list, so it appears in none of the
                    // three groups returned.
                    case "MaxUses":
                        {
                        } break;

                    case "AllowUseRemove":
                        {
                            p.Tip = "Indicates if the use count can be reduced. Used to maintain a running total of uses as in a max number of logged in users.";
                            important.Add( p );
                        } break;

                    case "AutoUseOnValidate":
                        {
                            p.Tip = "Indicates if one use is counted each time the license is validated. When unchecked the count is managed by the associated UseManager.";
                            // AutoUseOnValidate gets sort order 20 and AutoUseOncePerSession gets
                            // 21, which orders the indented once-per-session option relative to
                            // the option it depends on.
                            p.SortOrder = 20;
                            p.FriendlyName = "Increment use count when license is validated";
                            important.Add( p );
                        } break;

                    case "AutoUseOncePerSession":
                        {
                            p.Tip = "Only increase the use count once per application launch.";
                            p.SortOrder = 21;
                            // The flags are combined with |= so that flags the property already
                            // has are kept.
                            p.Flags |= PropertyFlags.Indent;
                            p.FriendlyName = "Only once per session";
                            important.Add( p );
                        } break;

                    case "UseLimitType":
                        {
                            // UseLimitType and Uses both get sort order 10, lower than the
                            // auto-use options, and both are flagged Important.
                            p.SortOrder = 10;
                            p.Tip = "Indicates if uses are counted per session or from the time the software is installed.";
                            p.Flags |= PropertyFlags.Important;
                            important.Add( p );
                        } break;

                    case "Uses":
                        {
                            p.SortOrder = 10;
                            p.Flags |= PropertyFlags.Important;
                            p.Tip = "The number of times the product can be used.";
                            important.Add( p );
                        } break;

                    default:
                        {
                            other.Add( p );
                        } break;
                }
            }

            // Each property here is changed in place, so the new tip appears in allProps[0], which
            // is returned unchanged.
            foreach( EditorProperty p in allProps[ 0 ].Properties )
            {
                switch( p.Property.Name )
                {
                    case "ExtensionAmount":
                        {
                            p.Tip = "The number of uses to add to the total number of uses when extended.";
                        } break;
                }
            }
            // The order of the returned groups is usage options, extensions, then the properties
            // not otherwise placed.
            return new PropertyGroup[] { new PropertyGroup( "Usage Options", true, important.ToArray( ) ), allProps[ 0 ], new PropertyGroup( "Other Properties", false, other.ToArray( ) ) };
        }
    }
}
