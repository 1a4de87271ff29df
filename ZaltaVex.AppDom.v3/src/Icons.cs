/*
 * Serves 16- and 32-pixel icons from two embedded strip images and a name-keyed table. Strips load
 * lazily on first use. Named lookups check the table first, then fall back to parsing the name as
 * a CommonIconIndex and cutting that cell from the 16-pixel strip. Cut cells are resized when a
 * large icon is asked for. Icons added at runtime are stored as a small/large pair, with the large
 * one keyed by the name plus "32".
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
    public abstract class Icons
    {
        private Icons()
        {
        }

        static Icons()
        {
            _namedIcons = new Hashtable();

            // Registers every other public static Bitmap property under its property name; the
            // strips are skipped so they are not loaded here.
            foreach (System.Reflection.PropertyInfo p in typeof(Icons).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
            {
                if (p.Name != "Strip16" && p.Name != "Strip32" && p.PropertyType == typeof(Bitmap))
                {
                    Bitmap b = p.GetValue(null, null) as Bitmap;
                    if (b != null)
                        _namedIcons.Add(p.Name, b);
                }
            }
        }

        public static Bitmap Strip16
        {
            get
            {
                if (_strip16 == null)
                {
                    lock (typeof(Icons))
                    {
                        // Checked again inside the lock so that a thread that waited on the lock
                        // does not load the strip a second time.
                        if (_strip16 == null)
                            _strip16 = ResourceUtility.GetEmbeddedImage("x16.Strip.png", typeof(Icons)) as Bitmap;
                    }
                }
                return _strip16;
            }
        }
        private static Bitmap _strip16;

        public static Bitmap Strip32
        {
            get
            {
                if (_strip32 == null)
                {
                    lock (typeof(Icons))
                    {
                        if (_strip32 == null)
                            _strip32 = ResourceUtility.GetEmbeddedImage("x32.Strip.png", typeof(Icons)) as Bitmap;
                    }
                }
                return _strip32;
            }
        }
        private static Bitmap _strip32;

        private static Hashtable _namedIcons;

        public static Bitmap Icon(string name, bool large)
        {
            if (name == null) return null;

            // Concatenating null leaves the name unchanged, so small icons are keyed by the bare
            // name and large ones by name + "32".
            Bitmap icon = _namedIcons[name + (large ? "32" : null)] as Bitmap;
            if (icon == null)
            {
                // Any failure here, such as a name that is not an enum member, is swallowed and
                // the method returns null.
                try
                {
                    // Enum.Parse is case-sensitive here and also accepts numeric strings, so "3"
                    // selects the member with value 3.
                    CommonIconIndex i = (CommonIconIndex)Enum.Parse(typeof(CommonIconIndex), name);

                    icon = GetIconAt(i);
                    if (icon != null)
                    {
                        if (large)
                        {
                            // The large fallback upscales the 16-pixel cell into a new bitmap on
                            // every call; the result is not cached in the table.
                            icon = ResizeImage(icon, new Size(32, 32)) as Bitmap;
                        }
                    }
                }
                catch
                {
                }
            }
            return icon;

        }

        public static Bitmap Icon(string name)
        {
            return Icon(name, false);
        }

        public static void AddIcon(string name, Bitmap large, Bitmap small)
        {
            if (name == null) throw new ArgumentNullException("name");
            // At least one size is required; the missing one is produced by resizing the other.
            if (large == null && small == null) throw new ArgumentNullException("large");


            if (small == null)
                small = ResizeImage(large, new Size(16, 16)) as Bitmap;
            if (large == null)
                large = ResizeImage(small, new Size(32, 32)) as Bitmap;

            // Hashtable.Add throws ArgumentException if the name is already registered.
            _namedIcons.Add(name, small);
            _namedIcons.Add(name + "32", large);
        }

        public static Bitmap GetIconAt(CommonIconIndex index, int size)
        {
            if (index == CommonIconIndex.None) return null;

            switch (size)
            {
                case 16:
                case 32:
                    {
                        // Cells sit side by side, so value 1 starts at x 0. For index value 3 at
                        // size 16: p = 32, r = 0, c = 32, giving the rectangle (32, 0, 16, 16).
                        int p = (int)(index - 1) * size;
                        // p / 32767 is already integer division, so the Floor does not change the
                        // result.
                        int r = (int)Math.Floor((float)(p / 32767));
                        int c = p - (r * 32768);

                        Bitmap strip = (size == 16 ? Strip16 : Strip32);

                        // Clone returns a new 32 bpp ARGB bitmap, so the caller owns it and the
                        // shared strip is left untouched.
                        return strip.Clone(new Rectangle(c, r * size, size, size), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    }
                default:
                    throw new ArgumentOutOfRangeException("size", size, "Must be 16 or 32");
            }
        }
        public static Bitmap GetIconAt(CommonIconIndex index)
        {
            return GetIconAt(index, 16);
        }

        public static ImageList GetImageList(params CommonIconIndex[] icons)
        {
            ImageList list = new ImageList();
            AddToImageList(list, icons);
            return list;
        }

        public static void AddToImageList(ImageList images, params CommonIconIndex[] icons)
        {
            // The list settings are reset on every call, including on a list passed in by the
            // caller.
            images.TransparentColor = Color.Transparent;
            images.ColorDepth = ColorDepth.Depth32Bit;

            // Images are appended in argument order, so their ImageList indices follow the order
            // of the params array.
            foreach (CommonIconIndex i in icons)
            {
                images.Images.Add(GetIconAt(i, 16));
            }


        }

        public static Image ResizeImage(Image source, Size newSize)
        {
            if (source == null) return null;

            // The result keeps the source pixel format and is a new bitmap the caller owns;
            // Graphics.FromImage fails for indexed formats, so those use 32 bpp ARGB instead.
            Bitmap i = new Bitmap(newSize.Width, newSize.Height, (source.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0 ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : source.PixelFormat);
            using (Graphics g = Graphics.FromImage(i))
            {
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Scales the whole source rectangle into the whole target bitmap; the aspect ratio
                // is not preserved.
                g.DrawImage(source, new System.Drawing.Rectangle(0, 0, newSize.Width, newSize.Height), new Rectangle(0, 0, source.Width, source.Height), GraphicsUnit.Pixel);
            }
            return i;
        }
    }
}
