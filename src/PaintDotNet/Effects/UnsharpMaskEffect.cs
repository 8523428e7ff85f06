using System;
using System.Drawing;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;
namespace PaintDotNet.Effects
{
	/// <summary>
	/// The effect that the host creates: its dialog edits an UnsharpMaskConfigToken, and its render
	/// sharpens the picture with Pribero.UnsharpMask.
	/// </summary>
	public class UnsharpMaskEffect : Effect
	{
		public UnsharpMaskEffect()
			: base(new Pribero.UnsharpMask().Name(), global::UnsharpMask.UnsharpMaskResource.icon)
		{
		}

		public override EffectConfigDialog CreateConfigDialog()
		{
			return new UnsharpMaskConfigDialog();
		}

		/// <summary>
		/// Writes the sharpened source into the rectangles of dst, or the source unchanged while
		/// render is false.
		/// </summary>
		public override void Render(EffectConfigToken parameters, Surface dst, Surface src, Rectangle[] rois)
		{
			UnsharpMaskConfigToken token = (UnsharpMaskConfigToken)parameters;
			using (Bitmap srcImg = src.CreateAliasedBitmap())
			using (Bitmap dstImg = dst.CreateAliasedBitmap())
			{
				Bitmap result = srcImg;
				if (token.render)
				{
					Pribero.UnsharpMask filter = new Pribero.UnsharpMask();
					filter.Amount = token.amount1;
					filter.Radius = token.amount2;
					filter.Threshold = token.amount3;
					filter.Luminance = token.cbox1;
					filter.UseY = token.useY;
					result = filter.Apply(srcImg);
					filter.Dispose();
				}
				foreach (Rectangle rect in rois)
					CopyRectangle(result, dstImg, rect);
				if (result != srcImg)
					result.Dispose();
			}
		}

		/// <summary>
		/// Copies the pixels of rect from srcImg into dstImg unchanged.
		/// </summary>
		private static unsafe void CopyRectangle(Bitmap srcImg, Bitmap dstImg, Rectangle rect)
		{
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < rect.Height; y++)
				Buffer.MemoryCopy((byte*)srcData.Scan0 + y * srcData.Stride, (byte*)dstData.Scan0 + y * dstData.Stride, rect.Width * 4, rect.Width * 4);
			dstImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);
		}
	}
}
