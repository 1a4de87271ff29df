/*
 * Holds a named set of editor properties with an importance flag, all fixed at construction.
 */
namespace ZaltaVex.Licensing.EldeVan.v3 {
	public class PropertyGroup {
		public readonly EditorProperty[] Properties;
		public readonly string Name;
		public readonly bool Important;

		public PropertyGroup(string name, bool important, EditorProperty[] properties) {
			Name = name;
			// Keeps the caller's array itself, so later edits to its elements show through here.
			Properties = properties;
			Important = important;
		}
	}
}
