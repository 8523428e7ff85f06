namespace Pribero
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Abstract base class for filter such as layerbackground, unsharpmask.
	/// </summary>
	public abstract class Filter : IFilter
	{
		/// <summary>
		/// Opacity (0-100 %).
		/// </summary>
		protected int opacity=100;

		/// <summary>
		/// First color to use.
		/// </summary>
		protected Color color1;

		/// <summary>
		/// Second color to use.
		/// </summary>
		protected Color color2;

		/// <summary>
		/// Third color to use.
		/// </summary>
		protected Color color3;

		/// <summary>
		/// Fourth color to use.
		/// </summary>
		protected Color color4;

		/// <summary>
		/// Fifth color to use.
		/// </summary>
		protected Color color5;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		protected Filter()
		{
		}

		/// <summary>
		/// Initializes all variables etc so the filter can be used (properties MUST have already been set.)
		/// </summary>
		public abstract void Init();

		/// <summary>
		/// Disposes the filter instance.
		/// </summary>
		public virtual void Dispose()
		{
		}

        /// <summary>
		/// Applies a filter to the given image and returns transformed image.
		/// </summary>
        /// <param name="srcImg">Source image.</param>
        /// <returns>Returned transformed image.</returns>
        public virtual Bitmap Apply(Bitmap srcImg)
		{
            // The base returns the same instance, not a copy. A caller that disposes the result
            // also disposes its input, unless an override allocates a new bitmap.
            return srcImg;
		}

		/// <summary>
		/// Draws the effect into a layer (some portion of it)
		/// </summary>
		/// <param name="g">Graphics object of a whole layer that will be filtered.</param>
		/// <param name="layoutRectangle">Portion of the layer to filter.</param>
		/// <param name="layoutGraphicsPath">The polygon portion to use.</param>
        /// <param name="rotationAngle">Rotation angle</param>
		public virtual void Draw(Graphics g,RectangleF layoutRectangle,GraphicsPath layoutGraphicsPath,float rotationAngle)
		{}

		/// <summary>
		/// Opens a effect by opening a "XXX.eff" file.
		/// </summary>
		/// <param name="file">Filename</param>
		public virtual void Open(string file)
		{
		}

		/// <summary>
		/// Opens a effect by opening a a effect using an index.
		/// </summary>
		/// <param name="index">Index number</param>
        public virtual void Open(int index)
		{
		}

		/// <summary>
		/// Saves a effect.
		/// </summary>
		/// <returns>Saved filename</returns>
		public virtual string Save()
		{
			return "";
		}

		/// <summary>
		/// Returns the effect's name.
		/// </summary>
        /// <returns>Effect name</returns>
		public virtual string Name()
		{
			// Fallback name. LayerBackGround and UnsharpMask override it.
			return "Effect";
		}
	}
}
