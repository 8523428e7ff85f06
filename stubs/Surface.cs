// Stand-in for the host image editor's API: a plain picture surface, only what the plug-in and the
// example call. It is not the host's code.
namespace PaintDotNet
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A picture held as 32 bpp BGRA pixels in memory of its own.
	/// </summary>
	public sealed class Surface : IDisposable
	{
		private IntPtr scan0;

		/// <summary>
		/// Creates a transparent surface of the given size.
		/// </summary>
		public Surface(int width, int height)
		{
			Width=width;
			Height=height;
			scan0=Marshal.AllocHGlobal(width*height*4);
			Marshal.Copy(new byte[width*height*4],0,scan0,width*height*4);
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		public Rectangle Bounds
		{
			get {return new Rectangle(0,0,Width,Height);}
		}

		/// <summary>
		/// Returns a bitmap over the surface's own pixels: what is drawn into it changes the surface.
		/// </summary>
		public Bitmap CreateAliasedBitmap()
		{
			return new Bitmap(Width,Height,Width*4,PixelFormat.Format32bppArgb,scan0);
		}

		public void Dispose()
		{
			if (scan0!=IntPtr.Zero)
			{
				Marshal.FreeHGlobal(scan0);
				scan0=IntPtr.Zero;
			}
		}
	}
}
