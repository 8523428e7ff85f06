namespace Pribero
{
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// LayerBackGround effect - lets you place a chessboard background under a layer.
	/// </summary>
	public sealed class LayerBackGround : Filter
	{
		/// <summary>
		/// Square edge length in pixels. The setter keeps it positive because Draw divides by it.
		/// </summary>
		private int size;

		/// <summary>
		/// Initializes the effect.
		/// </summary>
		public override void Init()
		{
			Size=10;
			Color1=Color.White;
			Color2=Color.FromArgb(192,192,192);
		}

		/// <summary>
		/// Returns the name of the effect.
		/// </summary>
        /// <returns>Effect name.</returns>
		public override string Name()
		{
            return "Layer Background";
		}

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public LayerBackGround()
		{
			Init();
		}

		/// <summary>
		/// Constructor that sets initializes the chessboard with the given preferences.
		/// </summary>
		/// <param name="sz">Size of the chessboard elements (squares)</param>
		public LayerBackGround(int sz)
		{
			// Init sets the defaults first, so a positive sz overrides size 10. A non-positive sz
			// is ignored and 10 remains.
			Init();
			Size=sz;
		}

		/// <summary>
		/// The size of the chessboard elements in pixels.
		/// </summary>
		public int Size
		{
			get {return size;}
			set {if (value>0) size=value;}
		}


		/// <summary>
		/// The first color (white) of the chessboard background.
		/// </summary>
		public Color Color1
		{
			get {return color1;}
			set {color1=value;}
		}

		/// <summary>
		/// The second color (gray) of the chessboard background.
		/// </summary>
		public Color Color2
		{
			get {return color2;}
			set {color2=value;}
		}
		
		/// <summary>
		/// Draws the effect into a layer (some portion of it)
		/// </summary>
		/// <param name="g">Graphics object of a whole layer that will be filtered.</param>
		/// <param name="layoutRectangle">Portion of the layer to filter.</param>
		/// <param name="layoutGraphicsPath">The polygon portion to use.</param>
        /// <param name="rotationAngle">Rotation angle</param>
		public override void Draw(Graphics g,RectangleF layoutRectangle,GraphicsPath layoutGraphicsPath,float rotationAngle)
		{
			try
			{
				// Clipping:
				Region oldClip=g.Clip;

				// The cells of the last row and column can run past the rectangle, and this clip
				// trims them.
				Region clip=new Region(layoutRectangle);
				g.Clip=clip;				
				// End of clipping.

				g.Clear(color1);
				SolidBrush sb=new SolidBrush(color2);
				int wdt,hgt,i,j;
				wdt=(int)(layoutRectangle.Width/size);
				hgt=(int)(layoutRectangle.Height/size);

				// The counts run one past the whole cells to cover a partial one. For example,
				// width 25 with size 10 gives wdt = 2 and cells at 0, 10 and 20, the third clipped
				// to 5 pixels.
				for (i=0;i<wdt+1;i++)
				{
					for (j=0;j<hgt+1;j++)
					{
						// color2 goes where i+j is even, so the top-left cell is color2 and color1
						// shows in the others.
						if ((i+j)%2==0)
						{
							g.FillRectangle(sb,layoutRectangle.X+i*size,layoutRectangle.Y+j*size,size,size);
						}
					}
				}
				sb.Dispose(); sb=null;
				g.Clip=oldClip;
				clip.Dispose();
				oldClip.Dispose();
			}
			catch
			{
			}
		}

        /// <summary>
		/// Applies the effect to a image.
		/// </summary>
        /// <param name="srcImg">Source image.</param>
        /// <returns>Returned transformed image.</returns>
        public override Bitmap Apply(Bitmap srcImg)
		{
            // Only the checkerboard is drawn. The source gives just its size and none of its
            // pixels.
            Bitmap dstImg=new Bitmap(srcImg.Width,srcImg.Height,System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics g=Graphics.FromImage(dstImg);
            Draw(g,new RectangleF(0,0,dstImg.Width,dstImg.Height),null,0f);
            g.Dispose(); g=null;
            return dstImg;
		}
	}
}
