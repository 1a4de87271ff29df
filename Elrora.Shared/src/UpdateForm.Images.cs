using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Elrora.Shared
{
	public partial class UpdateForm
	{
		/// <summary>
		/// The pictures the update form shows. The original artwork is not available, so each is
		/// a blank placeholder of the right kind: transparent PNGs and a transparent 32x32 icon.
		/// </summary>
		private partial class Images
		{
			public static readonly byte[] update_png = BlankPng(73, 56);
			public static readonly byte[] downloading_png = BlankPng(32, 32);
			public static readonly byte[] failed_png = BlankPng(32, 32);
			public static readonly byte[] autoupdate32_ico = BlankIcon(32);

			private static byte[] BlankPng(int width, int height)
			{
				using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb))
				using (MemoryStream stream = new MemoryStream())
				{
					bmp.Save(stream, ImageFormat.Png);
					return stream.ToArray();
				}
			}

			/// <summary>
			/// One 32 bpp image: icon header, directory entry, bitmap header, clear pixels and a
			/// mask marking every pixel transparent.
			/// </summary>
			private static byte[] BlankIcon(int size)
			{
				int pixels = size * size * 4;
				int mask = ((size + 31) / 32) * 4 * size;
				using (MemoryStream stream = new MemoryStream())
				using (BinaryWriter w = new BinaryWriter(stream))
				{
					w.Write((short)0); w.Write((short)1); w.Write((short)1);
					w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
					w.Write((short)1); w.Write((short)32); w.Write(40 + pixels + mask); w.Write(22);
					w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)32);
					w.Write(0); w.Write(pixels + mask); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
					w.Write(new byte[pixels]);
					for (int i = 0; i < mask; i++)
						w.Write((byte)0xFF);
					w.Flush();
					return stream.ToArray();
				}
			}
		}
	}
}
