/*
 * Wraps a FilterView in a panel with four buttons for a settings dialog. The zoom buttons step the
 * view's zoom through a fixed list. They stay disabled until EnableNavigate, which also turns on
 * dragging. Random and Default only raise events for the dialog to handle. Each zoom step and each
 * finished drag raises RefreshForm, so the dialog learns that the view changed.
 */
namespace Pribero
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Live preview of a filter for a settings dialog: the view, buttons to zoom, and buttons that
	/// ask the dialog for random or default values.
	/// </summary>
	public class preview : UserControl
	{
		/// <summary>
		/// Zoom steps in percent.
		/// </summary>
		private static readonly int[] zooms={5,10,25,50,100,200,400,800};

		/// <summary>
		/// The view that shows the filtered image.
		/// </summary>
		public FilterView filterPreview;
		private System.Windows.Forms.Button buttonZoomIn;
		private System.Windows.Forms.Button buttonZoomOut;
		private System.Windows.Forms.Button buttonRandom;
		private System.Windows.Forms.Button buttonDefault;

		/// <summary>
		/// Raised after the view has changed (zoom or drag).
		/// </summary>
		public event EventHandler RefreshForm;

		/// <summary>
		/// Raised by the Random button.
		/// </summary>
		public event EventHandler RandomValues;

		/// <summary>
		/// Raised by the Default button.
		/// </summary>
		public event EventHandler DefaultValues;

		public preview()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Zoom in percent (100 = one screen pixel per picture pixel).
		/// </summary>
		public int Zoom
		{
			get {return filterPreview.Zoom;}
			set {filterPreview.Zoom=value;}
		}

		/// <summary>
		/// Lets the picture be dragged and zoomed.
		/// </summary>
		public void EnableNavigate()
		{
			filterPreview.Navigate=true;
			buttonZoomIn.Enabled=true;
			buttonZoomOut.Enabled=true;
		}

		private void InitializeComponent()
		{
			this.filterPreview = new Pribero.FilterView();
			this.buttonZoomIn = new System.Windows.Forms.Button();
			this.buttonZoomOut = new System.Windows.Forms.Button();
			this.buttonRandom = new System.Windows.Forms.Button();
			this.buttonDefault = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// filterPreview
			// 
			this.filterPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.filterPreview.Location = new System.Drawing.Point(0, 0);
			this.filterPreview.Name = "filterPreview";
			this.filterPreview.Size = new System.Drawing.Size(594, 312);
			this.filterPreview.ViewChanged += new System.EventHandler(this.filterPreview_ViewChanged);
			// 
			// buttonZoomIn
			// 
			this.buttonZoomIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonZoomIn.Enabled = false;
			this.buttonZoomIn.Location = new System.Drawing.Point(28, 316);
			this.buttonZoomIn.Name = "buttonZoomIn";
			this.buttonZoomIn.Size = new System.Drawing.Size(76, 24);
			this.buttonZoomIn.Text = "Zoom in";
			this.buttonZoomIn.Click += new System.EventHandler(this.buttonZoomIn_Click);
			// 
			// buttonZoomOut
			// 
			this.buttonZoomOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonZoomOut.Enabled = false;
			this.buttonZoomOut.Location = new System.Drawing.Point(112, 316);
			this.buttonZoomOut.Name = "buttonZoomOut";
			this.buttonZoomOut.Size = new System.Drawing.Size(76, 24);
			this.buttonZoomOut.Text = "Zoom out";
			this.buttonZoomOut.Click += new System.EventHandler(this.buttonZoomOut_Click);
			// 
			// buttonRandom
			// 
			this.buttonRandom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRandom.Location = new System.Drawing.Point(406, 316);
			this.buttonRandom.Name = "buttonRandom";
			this.buttonRandom.Size = new System.Drawing.Size(76, 24);
			this.buttonRandom.Text = "Random";
			this.buttonRandom.Click += new System.EventHandler(this.buttonRandom_Click);
			// 
			// buttonDefault
			// 
			this.buttonDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDefault.Location = new System.Drawing.Point(490, 316);
			this.buttonDefault.Name = "buttonDefault";
			this.buttonDefault.Size = new System.Drawing.Size(76, 24);
			this.buttonDefault.Text = "Default";
			this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
			// 
			// preview
			// 
			this.Controls.Add(this.filterPreview);
			this.Controls.Add(this.buttonZoomIn);
			this.Controls.Add(this.buttonZoomOut);
			this.Controls.Add(this.buttonRandom);
			this.Controls.Add(this.buttonDefault);
			this.Name = "preview";
			this.Size = new System.Drawing.Size(594, 344);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Moves step places along zooms from the current zoom, clamped to the list's ends. A zoom
		/// not in the list, such as 150 set through Zoom, counts as 100 first, so zooming in from
		/// it gives 200.
		/// </summary>
		private void ChangeZoom(int step)
		{
			int i=Array.IndexOf(zooms,Zoom);
			if (i<0)
				i=Array.IndexOf(zooms,100);
			i=Math.Max(0,Math.Min(zooms.Length-1,i+step));
			Zoom=zooms[i];
			OnRefreshForm();
		}

		private void OnRefreshForm()
		{
			if (RefreshForm!=null)
				RefreshForm(this,EventArgs.Empty);
		}

		private void buttonZoomIn_Click(object sender, System.EventArgs e)
		{
			ChangeZoom(1);
		}

		private void buttonZoomOut_Click(object sender, System.EventArgs e)
		{
			ChangeZoom(-1);
		}

		private void buttonRandom_Click(object sender, System.EventArgs e)
		{
			if (RandomValues!=null)
				RandomValues(this,EventArgs.Empty);
		}

		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
			if (DefaultValues!=null)
				DefaultValues(this,EventArgs.Empty);
		}

		/// <summary>
		/// Passes the view's end-of-drag notice on as RefreshForm, the same event a zoom step
		/// raises.
		/// </summary>
		private void filterPreview_ViewChanged(object sender, System.EventArgs e)
		{
			OnRefreshForm();
		}
	}
}
