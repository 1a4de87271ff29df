using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Edits <see cref="ZaltaVex.Licensing.v3.ActivationLimit"/> objects, the editor its LimitEditor
	/// attribute names, with the property rows of SimpleLimitEditor.
	/// </summary>
	public class ActivationLimitEditor : SimpleLimitEditor
	{
		public ActivationLimitEditor(DocumentEditor documentEditor) : base(documentEditor)
		{
		}
	}
}
