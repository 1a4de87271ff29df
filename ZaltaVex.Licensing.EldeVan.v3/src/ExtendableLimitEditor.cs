/*
 * Sorts the limit's editor properties into two groups: every property for which
 * ProcessExtensionProperty returns true goes to "Extensions", and every other property goes to
 * "Other Properties".
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using garrovel = global::ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ExtendableLimitEditor : SuperFormLimitEditor
	{
		public ExtendableLimitEditor( DocumentEditor documentEditor ) 
			: base( documentEditor )
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

        protected override PropertyGroup[] GetPropertyGroups()
        {
            var allProps = new List<EditorProperty>( );
            var extensionProps = new List<EditorProperty>( );
            foreach( EditorProperty p in this.GetLimitProperties() )
            {
                // ProcessExtensionProperty is called once for each property, and its result alone
                // decides the group.
                if( this.ProcessExtensionProperty( p ) )
                    extensionProps.Add( p );
                else
                {
                    string name = p.Property.Name;
                    allProps.Add( p );
                }
            }

            // The order of the groups matters: derived editors such as UseLimitEditor read index 0
            // as the extension group and index 1 as the remaining properties.
            return new PropertyGroup[] { 
                new PropertyGroup( "Extensions", true, extensionProps.ToArray( ) ),
                new PropertyGroup( "Other Properties", false, allProps.ToArray( ) ) };
        }
	}
}
