using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using Xunit;

// The dialogs share the one display, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnsharpMask.Tests
{
	/// <summary>
	/// Pictures made for the tests, and the host's part of opening the effect's dialog.
	/// </summary>
	static class Pictures
	{
		/// <summary>
		/// A 32 bpp picture whose pixels are given by color, written exactly.
		/// </summary>
		public static Bitmap Make(int width, int height, Func<int, int, Color> color)
		{
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			int[] pixels = new int[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					pixels[y * width + x] = color(x, y).ToArgb();
			Write(bitmap, pixels);
			return bitmap;
		}

		/// <summary>
		/// A picture with a vertical edge, a gradient and some transparency.
		/// </summary>
		public static Bitmap Edge(int width, int height)
		{
			return Make(width, height, (x, y) => x < width / 2
				? Color.FromArgb(255, 60, 90 + y, 40)
				: Color.FromArgb(200 - y, 180, 120, 200));
		}

		public static void Write(Bitmap bitmap, int[] pixels)
		{
			BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
			bitmap.UnlockBits(data);
		}

		public static int[] Pixels(Bitmap bitmap)
		{
			BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int[] pixels = new int[bitmap.Width * bitmap.Height];
			Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
			bitmap.UnlockBits(data);
			return pixels;
		}

		public static int[] Pixels(Surface surface)
		{
			using (Bitmap bitmap = surface.CreateAliasedBitmap())
				return Pixels(bitmap);
		}

		public static Surface SurfaceOf(Bitmap bitmap)
		{
			Surface surface = new Surface(bitmap.Width, bitmap.Height);
			using (Bitmap aliased = surface.CreateAliasedBitmap())
				Write(aliased, Pixels(bitmap));
			return surface;
		}

		/// <summary>
		/// Opens the effect's dialog on the picture as the host does, without waiting for it.
		/// </summary>
		public static EffectConfigDialog OpenDialog(Effect effect, Surface source)
		{
			EffectConfigDialog dialog = effect.CreateConfigDialog();
			dialog.EffectSourceSurface = source;
			dialog.Show();
			Application.DoEvents();
			return dialog;
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// What the preview's view shows now.
		/// </summary>
		public static int[] Shown(Control dialog)
		{
			Control view = Find<Control>(dialog, "filterPreview");
			using (Bitmap bitmap = new Bitmap(view.Width, view.Height, PixelFormat.Format32bppArgb))
			{
				view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, view.Size));
				return Pixels(bitmap);
			}
		}
	}
}
