namespace Pribero
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// Effect to be used for filtering images.
    /// </summary>
    public sealed class UnsharpMask : Filter
    {
        #region Properties

        /// <summary>
		/// Source for amount.
		/// </summary>
        private int amount;

        /// <summary>
		/// Source for radius.
		/// </summary>
        private int radius;

        /// <summary>
        /// Luminance.
        /// </summary>
        private bool luminance;

        /// <summary>
        /// Threshold.
        /// </summary>
        private int threshold;

        /// <summary>
		/// Blurred source image.
		/// </summary>
		private Bitmap blurImg;

        /// <summary>
        /// Source image that blurImg was last used for, or null after BlurImg is set.
        /// </summary>
        private Bitmap blurSrc;

        /// <summary>
        /// Byte offset of the red channel in a 32 bpp pixel.
        /// </summary>
        private const int R = 2;

        /// <summary>
        /// Byte offset of the green channel in a 32 bpp pixel.
        /// </summary>
        private const int G = 1;
		
        #endregion

        #region Own members.

        /// <summary>
        /// Called when all external parameters have been
        /// set.
        /// </summary>
        public override void Init()
        {
            // Amount, Threshold and Luminance clear newRadius, so it is set true last to force a
            // new blur on the next Apply.
            Amount = 20;
            Radius = 60;
            Threshold = 0;
            Luminance = false;
            // Use Y direction in blur?:
            UseY = true;
            // Insert settings:
            newRadius = true;
        }

        /// <summary>
        /// Opens a blending effect by opening a effect file.
        /// </summary>
        /// <param name="file">Filename</param>
        public override void Open(string file)
        {
        }

        /// <summary>
        /// Saves a effect.
        /// </summary>
        /// <returns>Saved filename</returns>
        public override string Save()
        {
            return "";
        }

        /// <summary>
        /// Returns the effect's name.
        /// </summary>
        /// <returns>Name of effect.</returns>
        public override string Name()
        {
            return "Unsharp Mask";
        }

        /// <summary>
        /// Disposes the cached blurred image that this object owns.
        /// </summary>
        public override void Dispose()
        {
            BlurImg = null;
        }

        /// <summary>
        /// Create a new blur radius (true) or use old (false)?
        /// </summary>
        public bool newRadius = true;

        /// <summary>
        /// Filter in Y-direction as well?
        /// </summary>
        private bool useY = true;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public UnsharpMask()
        {
            Init();
        }

        /// <summary>
        /// How much of the effect to use.
        /// </summary>
        public int Amount
        {
            get { return amount; }
            set
            {
                // Out-of-range values are ignored, but newRadius is still cleared, so the next
                // Apply can reuse the cached blur if it is on the same image.
                if (value >= 0 && value <= 100)
                    amount = value;
                newRadius = false;
            }
        }

        /// <summary>
        /// How large (intensity) the effect should be.
        /// </summary>
        public int Radius
        {
            get { return radius; }
            set
            {
                // Accepts 5..200, the radii Blur accepts. Only a changed value marks the blur as
                // stale.
                if (value >= 5 && value <= 200)
                    if (value != radius)
                    {
                        radius = value;
                        newRadius = true;
                    }
            }
        }


        /// <summary>
        /// Luminance (luminance means brightness in Paint.Net)
        /// </summary>
        public bool Luminance
        {
            get { return luminance; }
            set
            {
                luminance = value;
                newRadius = false;
            }
        }
        
        /// <summary>
        /// Threshold value.
        /// </summary>
        public int Threshold
        {
            get { return threshold; }
            set
            {
                if (value >= 0 && value <= 100)
                    threshold = value;
                newRadius = false;
            }
        }

        /// <summary>
        /// Use blur filter in Y-direction?
        /// </summary>
        public bool UseY
        {
            get { return useY; }
            set
            {
                // The blur direction changes the blurred image, so it must be rebuilt.
                useY = value;
                newRadius = true;
            }
        }

		/// <summary>
		/// Change blurred image by calling this method.
		/// </summary>
        public Bitmap BlurImg
        {
            set
            {
                // This object owns blurImg. The previous bitmap is disposed here, and the new one
                // is disposed when it is replaced. It must be at least as large as the source,
                // because Apply locks the source's rectangle on it.
                if (blurImg != null)
                {
                    blurImg.Dispose();
                    blurImg = null;
                }
                blurImg = value;
                blurSrc = null;
                newRadius = false;
            }
        }
               		
		/// <summary>
		/// Apply UnsharpMask filter and returns a transformed image.
		/// </summary>
        /// <param name="srcImg">Source image.</param>
		/// <returns>Transformed image.</returns>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;

            Bitmap dstImg = (Bitmap)srcImg.Clone();
            // Locks the destination bitmap:
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // Generates a blured version of the source image:
            if (newRadius||blurImg==null||(blurSrc!=null&&blurSrc!=srcImg))
            {
				if (blurImg!=null)
				{
					blurImg.Dispose();
					blurImg=null;
				}
                Blur blurFilter=new Blur(radius, useY);
                blurImg = blurFilter.Apply(srcImg);
            }
            // Reset after every call, so a cached blur serves only the first Apply after a setter
            // clears newRadius, and only on the image it was used for. Later calls blur again.
            newRadius=true;
            blurSrc=srcImg;

            // Locks the blur and source image.
      	    BitmapData bluData =blurImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // The source is locked only after the blur is built, because Blur locks this same
            // bitmap and a bitmap cannot be locked twice at once.
            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            
            // Source and destination share width and 32 bpp format, so one row offset fits both.
            // The blur may be wider, so it steps by its own stride.
            int offset = srcData.Stride - w * 4;

            byte r, g, b;
            byte* blur, src, dst;
            
            int x, y;

            Color orgRGB;
            RGB newRGB;
            HSL orgHSL;

            blur = (byte*)bluData.Scan0.ToPointer();
            src = (byte*)srcData.Scan0.ToPointer();
            dst = (byte*)dstData.Scan0.ToPointer();

            for (y = 0; y < h; y++)
            {
                // Each channel becomes src + amount*(src-blur)/10 when |src-blur| >= threshold,
                // and stays unchanged otherwise. For example, amount 20, src 120, blur 100 gives
                // (30*120 - 20*100)/10 = 160. Threshold 0 sharpens every pixel.
                for (x = 0; x < w; x++)
                {
                    // Red:
                    if (Math.Abs(*(src + R) - *(blur + R)) >= threshold)
                        r = (byte)(Math.Max(0, Math.Min(255, ((amount + 10) * *(src + R) - amount * *(blur + R)) / 10)));
                    else
                        r = *(src + R);
                    // Green:
                    if (Math.Abs(*(src + G) - *(blur + G)) >= threshold)
                        g = (byte)(Math.Max(0, Math.Min(255, ((amount + 10) * *(src + G) - amount * *(blur + G)) / 10)));
                    else
                        g = *(src + G);
                    // Blue:
                    if (Math.Abs(*(src) - *(blur)) >= threshold)
                        b = (byte)(Math.Max(0, Math.Min(255, ((amount + 10) * *(src) - amount * *(blur)) / 10)));
                    else
                        b = *(src);

                    // Keeps the hue and saturation of the original pixel and takes only the
                    // brightness of the sharpened one. The converted color is read back from
                    // newRGB.
                    if (luminance)
                    {
                        orgRGB = Color.FromArgb(*(src + R), *(src + G), *src);
                        newRGB = new RGB();
                        orgHSL = new HSL((int)orgRGB.GetHue(), orgRGB.GetSaturation(), Color.FromArgb(r, g, b).GetBrightness());
                        ColorConverter.HSL2RGB(orgHSL, newRGB);
                        *(dst + R) = newRGB.Red;
                        *(dst + G) = newRGB.Green;
                        *dst = newRGB.Blue;
                    }
                    else
                    {
                        *(dst + R) = r;
                        *(dst + G) = g;
                        *dst = b;
                    }

                    // Alpha is never written, so the destination keeps the alpha cloned from the
                    // source.
                    src += 4;
                    blur += 4;
                    dst += 4;
                }
                // Next scanline:
                src += offset;
                blur += bluData.Stride - w * 4;
                dst += offset;
            }

            blurImg.UnlockBits(bluData);
            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);

            return dstImg;
        }
        #endregion
    }
}
