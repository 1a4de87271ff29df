using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Represents a child item in a <see cref="CommandGallery"/>.
	/// </summary>
	public class CommandGalleryItem : Command
	{
		string _description;
		Image _image;
		string _group;

		public CommandGalleryItem ()
		{
		}
		/// <summary>
		/// The image and group start out unset.
		/// </summary>
		public CommandGalleryItem (string commandId, string name, string description) : base (commandId, name, Shortcut.None, CommonIconIndex.None)
		{
			_description = description;
		}

		/// <summary>
		/// Uses the base single-id constructor, so the description stays null.
		/// </summary>
		public CommandGalleryItem (string commandId) : base (commandId) {}

		/// <summary>
		/// Specifies a description of the command item.
		/// </summary>
		public string Description
		{
			get {return _description;}
			set 
			{
				if (_description != value)
				{
					_description = value;
					OnChanged ("Description");
				}
			}
		}

		/// <summary>
		/// Specifies an image for representing the <see cref="Command"/> in the UI that overrides the default image.
		/// </summary>
		public Image Image
		{
			get {return _image;}
			set 
			{
				// Images are compared by reference, so assigning an equal copy still raises a
				// change.
				if (_image != value)
				{
					_image = value;
					OnChanged ("Image");
				}
			}
		}

		/// <summary>
		/// Gallery items with the same Group string are grouped together, with no change raised
		/// when the value is unchanged.
		/// </summary>
		public string Group
		{
			get {return _group;}
			set 
			{
				if (_group != value)
				{
					_group = value;
					OnChanged ("Group");
				}
			}
		}
	}
}
