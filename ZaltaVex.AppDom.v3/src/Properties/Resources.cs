using System.Drawing;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3.Properties
{
	/// <summary>
	/// The images of this assembly, read from its embedded resources on first use.
	/// </summary>
	internal class Resources
	{
		static Bitmap _fileOpen;
		static Bitmap _validationError;

		internal static Bitmap FileOpen
		{
			get
			{
				if (_fileOpen == null)
					_fileOpen = ResourceUtility.GetEmbeddedImage("FileOpen.png", typeof(Resources)) as Bitmap;
				return _fileOpen;
			}
		}

		internal static Bitmap ValidationError
		{
			get
			{
				if (_validationError == null)
					_validationError = ResourceUtility.GetEmbeddedImage("ValidationError.png", typeof(Resources)) as Bitmap;
				return _validationError;
			}
		}
	}
}
