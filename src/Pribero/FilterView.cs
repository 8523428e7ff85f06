namespace Pribero
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	/// <summary>
	/// Shows a filter's result for an image at a zoom, over a chessboard so transparent pixels
	/// show. After navigation is enabled the image can be dragged with the mouse.
	/// </summary>
	public class FilterView : Control
	{
		private Bitmap image;
		private Bitmap filtered;
		private int zoom=100;
		/// <summary>
		/// Picture pixel shown at the top left corner when the picture is larger than the view.
		/// </summary>
		private PointF offset;
		private Point dragStart;
		private PointF dragOffset;
		private bool dragging=false;
		private LayerBackGround background=new LayerBackGround();

		/// <summary>
		/// Raised when a drag has moved the view.
		/// </summary>
		public event EventHandler ViewChanged;

		public FilterView()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint|ControlStyles.UserPaint|ControlStyles.OptimizedDoubleBuffer|ControlStyles.ResizeRedraw,true);
		}

		/// <summary>
		/// The source image. The view does not own it.
		/// </summary>
		public Bitmap Image
		{
			get {return image;}
			set
			{
				image=value;
				offset=PointF.Empty;
				SetFiltered(null);
			}
		}

		/// <summary>
		/// The filter applied to Image.
		/// </summary>
		public IFilter Filter { get; set; }

		/// <summary>
		/// Allows dragging the image with the mouse.
		/// </summary>
		public bool Navigate { get; set; }

		/// <summary>
		/// Zoom in percent: 100 shows one picture pixel on one screen pixel. The center of the view
		/// stays on the same picture pixel.
		/// </summary>
		public int Zoom
		{
			get {return zoom;}
			set
			{
				if (value<=0)
					return;
				offset.X+=ClientSize.Width*50f/zoom-ClientSize.Width*50f/value;
				offset.Y+=ClientSize.Height*50f/zoom-ClientSize.Height*50f/value;
				zoom=value;
				ClampOffset();
				Invalidate();
			}
		}

		/// <summary>
		/// Applies the filter to the image again and repaints. Does nothing without an image.
		/// </summary>
		public void RefreshFilter()
		{
			if (image==null || Filter==null)
				return;
			SetFiltered(Filter.Apply(image));
			Invalidate();
			Update();
		}

		// Replaces the shown result. A filter may return its source itself, which is not ours.
		private void SetFiltered(Bitmap value)
		{
			if (filtered!=null && filtered!=image)
				filtered.Dispose();
			filtered=value;
		}

		// Keeps the shown part inside the picture.
		private void ClampOffset()
		{
			if (image==null)
				return;
			float scale=zoom/100f;
			offset.X=Math.Max(0,Math.Min(offset.X,image.Width-ClientSize.Width/scale));
			offset.Y=Math.Max(0,Math.Min(offset.Y,image.Height-ClientSize.Height/scale));
		}

		/// <summary>
		/// Where the whole picture lies in the view: centered when it is smaller than the view,
		/// else moved by the offset.
		/// </summary>
		private RectangleF PictureRectangle()
		{
			float scale=zoom/100f;
			float w=image.Width*scale,h=image.Height*scale;
			float x=(float)Math.Floor(w<=ClientSize.Width?(ClientSize.Width-w)/2:-offset.X*scale);
			float y=(float)Math.Floor(h<=ClientSize.Height?(ClientSize.Height-h)/2:-offset.Y*scale);
			return new RectangleF(x,y,w,h);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g=e.Graphics;
			g.Clear(BackColor);
			if (filtered==null)
				return;
			RectangleF dst=PictureRectangle();
			RectangleF visible=RectangleF.Intersect(dst,ClientRectangle);
			background.Draw(g,visible,null,0f);
			g.InterpolationMode=InterpolationMode.NearestNeighbor;
			g.PixelOffsetMode=PixelOffsetMode.Half;
			g.DrawImage(filtered,dst);
		}

		protected override void OnResize(EventArgs e)
		{
			ClampOffset();
			base.OnResize(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!Navigate || e.Button!=MouseButtons.Left)
				return;
			dragging=true;
			dragStart=e.Location;
			dragOffset=offset;
			Cursor=Cursors.Hand;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!dragging)
				return;
			float scale=zoom/100f;
			offset.X=dragOffset.X-(e.X-dragStart.X)/scale;
			offset.Y=dragOffset.Y-(e.Y-dragStart.Y)/scale;
			ClampOffset();
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!dragging)
				return;
			dragging=false;
			Cursor=Cursors.Default;
			if (ViewChanged!=null)
				ViewChanged(this,EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SetFiltered(null);
				background.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
