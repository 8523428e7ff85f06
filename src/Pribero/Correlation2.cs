namespace Pribero
{
	using System.Drawing;
	using System.Drawing.Imaging;

	/// <summary>
	/// Correlation filter.
	/// </summary>
	public class Correlation2
	{
		// Factors:
		protected int[] factors;
		/// <summary>
		/// Kernel length. Blur keeps it odd, so factors[size/2] is the center tap. div is the sum
		/// of all taps and normalizes pixels whose whole kernel fits inside the image.
		/// </summary>
		protected int size;

		// Divident:
		protected int div;

		/// <summary>
		/// Creates the correlation matrix.
		/// </summary>
		public void Init()
		{
		}

		/// <summary>
		/// Use this correlation filter also in Y-direction.
		/// </summary>
		protected bool useY=true;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		protected Correlation2()
		{
		}

		/// <summary>
		/// Applies the correlation filter. Returns a transformed image.
		/// </summary>
		/// <param name="srcImg">Source image.</param>
		/// <returns>Transformed image.</returns>
		public Bitmap Apply(Bitmap srcImg)
		{
			// First in X-direction.
			Bitmap dstImg=ApplyX(srcImg);
			// Now in Y-direction.
			if (dstImg!=null)
				if (useY)
				{
					// The X-pass bitmap is only an intermediate, so it is disposed once the Y pass
					// has made its own copy. The caller owns the returned bitmap.
					Bitmap tmpImg=ApplyY(dstImg);
					dstImg.Dispose(); dstImg=null;
					return tmpImg;
				}
				else
					return dstImg;
			else
				return (Bitmap)srcImg.Clone();
		}
		
		/// <summary>
		/// Applies the correlation in X-direction.
		/// </summary>
		/// <param name="srcImg">Source image.</param>
		/// <returns>Returned processed image.</returns>
		public unsafe Bitmap ApplyX(Bitmap srcImg)
		{
			int w=srcImg.Width;
			int h=srcImg.Height;

			// Returned image:
			Bitmap dstImg=(Bitmap)srcImg.Clone();

			// Lock the images:
			BitmapData dstData=dstImg.LockBits(new Rectangle(0,0,w,h),ImageLockMode.ReadWrite,PixelFormat.Format32bppArgb);
			// The output is a clone written in place, while every tap reads the untouched source,
			// so results already written never feed later pixels.
			BitmapData srcData=srcImg.LockBits(new Rectangle(0,0,w,h),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);

			int stride=srcData.Stride;
			// Padding bytes at the end of each row. Both bitmaps share width and format, so one
			// offset advances both pointers.
			int offset=stride-w*4;

			int x,y,a,b,q,r,t,si2,lim;
			si2=size/2;
			// lim ends the left border columns. Limiting it on narrow images keeps the three column
			// ranges from overlapping, while the taps keep the whole half-width si2. For example,
			// size 31 on a 20-pixel-wide image gives lim = 10, si2 stays 15 and the middle range is
			// empty, so the right border starts at lim.
			lim=si2;
			if (lim>w/2)
			{
				// Correct borders:
				lim=w/2;
			}
			int u,g,m,w2,start;
			byte* src;
			byte *dst,pk;
			// First.
			src=(byte*)srcData.Scan0;
			dst=(byte*)dstData.Scan0;
			// Loop over all lines.
			for (y=0;y<h;y++)
			{
				// Calculate pixels that have their kernel outside the picture in X-direction at left border.
				for (x=0;x<lim;x++)
				{				
					// u+m maps source column m to its kernel tap. m-x is that column relative to
					// the current pixel, which src points at.
					u=si2-x;
					t=0; a=0; b=0; q=0; r=0; g=0;
					w2=x+si2+1;
					if (w2>w)
						w2=w;
					for (m=0;m<w2;m++)
					{
						q=factors[u+m];
						t+=q;
						// pk is the current source pixel.
						pk=(byte*)(&(((int*)src)[m-x]));
						r+=q*(*(pk+2));		// Red.
						g+=q*(*(pk+1));		// Green.
						b+=q*(*pk);		// Blue.
						a+=q*(*(pk+3));		// Alpha.
					}
					// Only the taps inside the image are summed, so dividing by their own total t
					// keeps edge brightness. If they sum to zero, the raw sum goes straight to the
					// clamp.
					if (t!=0)
					{
						r/=t; g/=t; b/=t; a/=t;
					}
					*(dst+2)=(byte)(r<=255?(r>=0?r:0):255);	// Red.
					*(dst+1)=(byte)(g<=255?(g>=0?g:0):255);	// Green.
					*dst=(byte)(b<=255?(b>=0?b:0):255);		// Blue.
					*(dst+3)=(byte)(a<=255?(a>=0?a:0):255);	// Alpha.
					// Next pixel:
					dst+=4;
					src+=4;
				}


				// Calculate pixels that have their kernel in picture in X-direction.
				for (x=si2;x<w-si2;x++)
				{
					u=si2-x;
					a=0; b=0; q=0; r=0; g=0;
					for (m=x-si2;m<=x+si2;m++)
					{
						q=factors[u+m];
						pk=(byte*)(&(((int*)src)[m-x]));
						r+=q*(*(pk+2));	// Red.
						g+=q*(*(pk+1));	// Green.
						b+=q*(*pk);	// Blue.
						a+=q*(*(pk+3));	// Alpha.
					}
					// All taps lie inside the image here, so the precomputed div equals their
					// total.
					if (div!=0)
					{
						r/=div; g/=div; b/=div; a/=div;
					}
					*(dst+2)=(byte)(r<=255?(r>=0?r:0):255);	// Red.
					*(dst+1)=(byte)(g<=255?(g>=0?g:0):255);	// Green.
					*dst=(byte)(b<=255?(b>=0?b:0):255);		// Blue.
					*(dst+3)=(byte)(a<=255?(a>=0?a:0):255);	// Alpha.
					// Next pixel:
					dst+=4;
					src+=4;
				}
				
				// Calculate pixels that have their kernel outside the picture in X-direction at right border.
				for (x=(w-si2>lim?w-si2:lim);x<w;x++)
				{
					u=si2-x;
					t=0; a=0; b=0; q=0; r=0; g=0;
					start=x-si2;
					if (start<0)
						start=0;
					for (m=start;m<w;m++)
					{
						q=factors[u+m]; t+=q;
						pk=(byte*)(&(((int*)src)[m-x]));
						r+=q*(*(pk+2));	// Red.
						g+=q*(*(pk+1));	// Green.
						b+=q*(*pk);	// Blue.
						a+=q*(*(pk+3));	// Alpha.
					}
					if (t!=0)
					{
						r/=t; g/=t; b/=t; a/=t;
					}
					*(dst+2)=(byte)(r<=255?(r>=0?r:0):255);	// Red.
					*(dst+1)=(byte)(g<=255?(g>=0?g:0):255);	// Green.
					*dst=(byte)(b<=255?(b>=0?b:0):255);		// Blue.
					*(dst+3)=(byte)(a<=255?(a>=0?a:0):255);	// Alpha.
					// Next pixel:
					dst+=4;
					src+=4;
				}
				// Both pointers already moved w pixels in this row, so this skips only the row
				// padding.
				dst+=offset;
				src+=offset;
			}

			// Unlock the images.
			dstImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);

			return dstImg;

		}

        /// <summary>
		/// Applies the correlation in Y-direction.
		/// </summary>
        /// <param name="srcImg">Source image.</param>
		/// <returns>Returned processed image.</returns>
        public unsafe Bitmap ApplyY(Bitmap srcImg)
		{
			int w=srcImg.Width;
			int h=srcImg.Height;

			// Returned image:
			Bitmap dstImg=(Bitmap)srcImg.Clone();

			// Lock the images:
			BitmapData dstData=dstImg.LockBits(new Rectangle(0,0,w,h),ImageLockMode.ReadWrite,PixelFormat.Format32bppArgb);
			BitmapData srcData=srcImg.LockBits(new Rectangle(0,0,w,h),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);

			int stride=srcData.Stride;
			int offset=stride-w*4;

			int x,y,a,b,q,r,t,si2,lim;
			si2=size/2;
			// Same limit as the X pass, taken against the height.
			lim=si2;
			if (lim>h/2)
			{
				// Correct borders:
				lim=h/2;
			}
			int u,g,m,h2,start;
			byte *src,dst,pk;
			src=(byte*)srcData.Scan0;
			dst=(byte*)dstData.Scan0;
			// src and dst walk the image once, top to bottom, so the top, middle and bottom
			// row loops must stay in this order.
			for (y=0;y<lim;y++)
			{
				// Calculate pixels that have their kernel outside the picture in Y-direction at top border.
				for (x=0;x<w;x++)
				{
					u=si2-y;
					t=0; a=0; b=0; q=0; r=0; g=0;
					h2=y+si2+1;
					if (h2>h)
						h2=h;
					for (m=0;m<h2;m++)
					{
						q=factors[u+m];
						t+=q;
						// pk is the current source pixel.
						pk=&src[(m-y)*stride];
						r+=q*(*(pk+2));		// Red.
						g+=q*(*(pk+1));		// Green.
						b+=q*(*pk);		    // Blue.
						a+=q*(*(pk+3));		// Alpha.
					}
					if (t!=0)
					{
						r/=t; g/=t; b/=t; a/=t;
					}
					*(dst+2)=(byte)(r<=255?(r>=0?r:0):255);	// Red.
					*(dst+1)=(byte)(g<=255?(g>=0?g:0):255);	// Green.
					*dst=(byte)(b<=255?(b>=0?b:0):255);		// Blue.
					*(dst+3)=(byte)(a<=255?(a>=0?a:0):255);	// Alpha.
					// Next pixel:
					dst+=4;
					src+=4;
				}
				// Next scanline:
				src+=offset;
				dst+=offset;
			}


			// Calculate pixels that have their kernel in picture in Y-direction.
			for (y=si2;y<h-si2;y++)
			{
				for (x=0;x<w;x++)
				{
					u=si2-y;
					a=0; b=0; q=0; r=0; g=0;
					for (m=y-si2;m<=y+si2;m++)
					{
						q=factors[u+m];
						pk=&src[(m-y)*stride];
						r+=q*(*(pk+2));	// Red.
						g+=q*(*(pk+1));	// Green.
						b+=q*(*pk);	// Blue.
						a+=q*(*(pk+3));	// Alpha.
					}
					if (div!=0)
					{
						r/=div; g/=div; b/=div; a/=div;
					}
					*(dst+2)=(byte)(r<=255?(r>=0?r:0):255);	// Red.
					*(dst+1)=(byte)(g<=255?(g>=0?g:0):255);	// Green.
					*dst=(byte)(b<=255?(b>=0?b:0):255);		// Blue.
					*(dst+3)=(byte)(a<=255?(a>=0?a:0):255);	// Alpha.
					// Next pixel:
					dst+=4;
					src+=4;
				}
				// Next scanline:
				src+=offset;
				dst+=offset;
			}
			
			// Calculate pixels that have their kernel outside the picture in Y-direction at bottom border.
			for (y=(h-si2>lim?h-si2:lim);y<h;y++)
			{
				for (x=0;x<w;x++)
				{
					u=si2-y;
					t=0; a=0; b=0; q=0; r=0; g=0;
					start=y-si2; if (start<0)start=0;
					for (m=start;m<h;m++)
					{
						q=factors[u+m]; t+=q;
						pk=&src[(m-y)*stride];
						r+=q*(*(pk+2));	// Red.
						g+=q*(*(pk+1));	// Green.
						b+=q*(*pk);	// Blue.
						a+=q*(*(pk+3));	// Alpha.
					}
					if (t!=0)
					{
						r/=t; g/=t; b/=t; a/=t;
					}
					*(dst+2)=(byte)(r<=255?(r>=0?r:0):255);	// Red.
					*(dst+1)=(byte)(g<=255?(g>=0?g:0):255);	// Green.
					*dst=(byte)(b<=255?(b>=0?b:0):255);		// Blue.
					*(dst+3)=(byte)(a<=255?(a>=0?a:0):255);	// Alpha.
					// Next pixel:
					dst+=4;
					src+=4;
				}
				// Next scanline:
				src+=offset;
				dst+=offset;
			}

			// Unlock the images.
			dstImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);

			return dstImg;
		}
	}
}
