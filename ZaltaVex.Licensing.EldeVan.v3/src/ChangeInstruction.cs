namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// One change for SimpleLicenseEditorControl.ApplyChange: the dotted path of a property, from
	/// the selected license, and the value to give it.
	/// </summary>
	public class ChangeInstruction
	{
		public readonly string Path;
		public readonly object Value;

		public ChangeInstruction(string path, object value)
		{
			Path = path;
			Value = value;
		}
	}
}
