using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
namespace Example
{
	/// <summary>
	/// Does the host's part and no more: Example.exe IN.png OUT.png loads the picture, creates the
	/// plug-in's effect, shows its dialog and, after OK, renders the effect and saves the picture.
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: Example.exe IN.png OUT.png");
				return 2;
			}
			// As the host does: the effect classes of the plug-in's assembly are found and created.
			Assembly plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UnsharpMask.dll"));
			Type type = plugin.GetTypes().First(t => typeof(Effect).IsAssignableFrom(t) && !t.IsAbstract);
			Effect effect = (Effect)Activator.CreateInstance(type);
			Console.WriteLine("Effect: " + effect.Name);
			using (Bitmap picture = new Bitmap(args[0]))
			using (Surface src = new Surface(picture.Width, picture.Height))
			using (Surface dst = new Surface(picture.Width, picture.Height))
			{
				using (Bitmap srcImg = src.CreateAliasedBitmap())
				{
					using (Graphics g = Graphics.FromImage(srcImg))
					{
						g.CompositingMode = CompositingMode.SourceCopy;
						g.DrawImage(picture, src.Bounds);
					}
					// Under Mono a Graphics draws into its own copy of the pixels, which LockBits writes back.
					srcImg.UnlockBits(srcImg.LockBits(src.Bounds, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb));
				}
				EffectConfigDialog dialog = effect.CreateConfigDialog();
				dialog.EffectSourceSurface = src;
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					Console.WriteLine("Cancelled: nothing saved.");
					return 1;
				}
				effect.Render(dialog.EffectToken, dst, src, new Rectangle[] { src.Bounds });
				using (Bitmap dstImg = dst.CreateAliasedBitmap())
					dstImg.Save(args[1], ImageFormat.Png);
				Console.WriteLine("Saved " + args[1]);
			}
			return 0;
		}
	}
}
