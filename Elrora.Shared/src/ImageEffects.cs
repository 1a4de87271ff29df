using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Elrora.Shared
{
	/// <summary>
	/// Bitmap filters used to draw soft shadows.
	/// </summary>
	public static class ImageEffects
	{
		/// <summary>
		/// Builds a normalised Gaussian kernel of size by size cells; its weights sum to one.
		/// </summary>
		public static double[,] CreateGaussianMatrix(int size)
		{
			if (size < 1)
				size = 1;
			double[,] matrix = new double[size, size];
			double sigma = Math.Max(size / 4.0, 0.5);
			double center = (size - 1) / 2.0;
			double sum = 0;
			for (int y = 0; y < size; y++)
			{
				for (int x = 0; x < size; x++)
				{
					double dx = x - center, dy = y - center;
					matrix[y, x] = Math.Exp(-(dx * dx + dy * dy) / (2 * sigma * sigma));
					sum += matrix[y, x];
				}
			}
			for (int y = 0; y < size; y++)
				for (int x = 0; x < size; x++)
					matrix[y, x] /= sum;
			return matrix;
		}

		/// <summary>
		/// Returns a new 32 bpp ARGB bitmap: the source convolved with the matrix on all four
		/// channels, edge pixels repeated outward. Colour is weighted by alpha so transparent pixels
		/// add no colour.
		/// </summary>
		public static Bitmap Convolution(Bitmap source, double[,] matrix)
		{
			int width = source.Width, height = source.Height;
			int[] src = new int[width * height];
			int[] dst = new int[width * height];
			Rectangle rect = new Rectangle(0, 0, width, height);

			BitmapData data = source.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
					Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), src, y * width, width);
			}
			finally
			{
				source.UnlockBits(data);
			}

			int rows = matrix.GetLength(0), cols = matrix.GetLength(1);
			int oy = (rows - 1) / 2, ox = (cols - 1) / 2;
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					double a = 0, r = 0, g = 0, b = 0;
					for (int my = 0; my < rows; my++)
					{
						int sy = Math.Min(height - 1, Math.Max(0, y + my - oy));
						for (int mx = 0; mx < cols; mx++)
						{
							int sx = Math.Min(width - 1, Math.Max(0, x + mx - ox));
							int p = src[sy * width + sx];
							double w = matrix[my, mx];
							double pa = ((p >> 24) & 0xFF) * w;
							a += pa;
							r += ((p >> 16) & 0xFF) * pa;
							g += ((p >> 8) & 0xFF) * pa;
							b += (p & 0xFF) * pa;
						}
					}
					if (a > 0)
					{
						r /= a; g /= a; b /= a;
					}
					dst[y * width + x] = (Clamp(a) << 24) | (Clamp(r) << 16) | (Clamp(g) << 8) | Clamp(b);
				}
			}

			Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			data = result.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
					Marshal.Copy(dst, y * width, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), width);
			}
			finally
			{
				result.UnlockBits(data);
			}
			return result;
		}

		private static int Clamp(double value)
		{
			return value <= 0 ? 0 : value >= 255 ? 255 : (int)(value + 0.5);
		}
	}
}
