/*
 * Holds either an explicit image or an icon index and resolves them to one value. Value prefers
 * the image; otherwise it looks up the icon for the index once and caches it until Index is set
 * again.
 */
using System;
using System.Drawing;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Provides a structure that can accept either a <see cref="CommonIconIndex"/> or an <see cref="Image"/>.
	/// </summary>
	public class ImageOrIndex
	{
		Image _image;
		object _cachedImage;
		/// <summary>
		/// -1 means no index, which IsSet and Value both test.
		/// </summary>
		int _index = -1;

		public ImageOrIndex () {}
		public ImageOrIndex (int index)
		{
			_index = index;
		}
		public ImageOrIndex (CommonIconIndex index)
		{
			_index = (int) index;
		}
		public ImageOrIndex (Image image)
		{
			_image = image;
		}

		public Image Image
		{
			get {return _image;}
			set {_image = value;}
		}

		public int Index
		{
			get {return _index;}
			set 
			{
				_index = value;
				_cachedImage = null;
			}
		}

		public object Value
		{
			get 
			{
				// An explicit image wins even when an index is also set.
				if (_image != null)
					return _image;
				if (_index != -1)
				{
					if (_cachedImage == null)
						_cachedImage = Icons.GetIconAt ((CommonIconIndex) _index);
					return _cachedImage;
				}
				return null;
			}
		}

		public bool IsSet
		{
			get {return _index != -1 || _image != null;}
		}

		public Image ToImage ()
		{
			return Value as Image;
		}

		public static implicit operator ImageOrIndex (int index)
		{
			return new ImageOrIndex (index);
		}
		public static implicit operator ImageOrIndex (CommonIconIndex index)
		{
			return new ImageOrIndex (index);
		}
		/// <summary>
		/// Returns only the stored image, so an instance built from an index alone converts to
		/// null; ToImage resolves the index instead.
		/// </summary>
		public static implicit operator Image (ImageOrIndex ioi)
		{
			return ioi.Image;
		}
		public static implicit operator int (ImageOrIndex ioi)
		{
			return ioi.Index;
		}
		public static implicit operator ImageOrIndex (Image img)
		{
			return new ImageOrIndex (img);
		}
	}
}
