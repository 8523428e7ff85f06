/*
 * Settings dialog for an unsharp mask effect that keeps a Pribero.UnsharpMask filter, the effect
 * token and paired slider/number controls in step while a live preview redraws. Token values enter
 * the filter in InitDialogFromToken, and UpdateControls then copies the filter into the controls.
 * User edits flow back through RefreshFilter, which reads the sliders into the filter and
 * re-renders the preview. The updating flag silences the change handlers during programmatic
 * writes, and OK copies the control values into the token with render set to true.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using Pribero;
namespace PaintDotNet.Effects
{
	public class UnsharpMaskConfigDialog : EffectConfigDialog
	{
		Pribero.UnsharpMask filter = new Pribero.UnsharpMask();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.CheckBox chkLuminance;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TrackBar sAmount1;
		private System.Windows.Forms.TrackBar sAmount2;
		private System.Windows.Forms.NumericUpDown nAmount1;
		private System.Windows.Forms.NumericUpDown nAmount3;
		private System.Windows.Forms.Label label2;
		private Pribero.preview preview1;
		private System.Windows.Forms.TrackBar sAmount3;
		private System.Windows.Forms.Button buttonAbout;
		private System.Windows.Forms.CheckBox chkFast;
		private System.Windows.Forms.NumericUpDown nAmount2;
		/// <summary>
		/// True only inside UpdateControls, so that handlers fired by its own writes return early
		/// instead of pushing values back into the filter and refreshing the preview again.
		/// </summary>
		private bool updating = false;

		public UnsharpMaskConfigDialog()
		{
			InitializeComponent();
		}

		protected override void InitialInitToken()
		{
			filter.Init();

			theEffectToken = new UnsharpMaskConfigToken(false,
				filter.Amount, filter.Radius, filter.Threshold,
				filter.Luminance, filter.UseY);
		}

		/// <summary>
		/// useY is the inverse of the fast-rendering box: unchecked gives useY true.
		/// </summary>
		protected override void InitTokenFromDialog()
		{
			((UnsharpMaskConfigToken)EffectToken).amount1 = (int)this.nAmount1.Value;
			((UnsharpMaskConfigToken)EffectToken).amount2 = (int)this.nAmount2.Value;
			((UnsharpMaskConfigToken)EffectToken).amount3 = (int)this.nAmount3.Value;
			((UnsharpMaskConfigToken)EffectToken).cbox1 = this.chkLuminance.Checked;
			((UnsharpMaskConfigToken)EffectToken).useY = !chkFast.Checked;
		}

		protected override void InitDialogFromToken(EffectConfigToken effectToken)
		{
			UnsharpMaskConfigToken token = (UnsharpMaskConfigToken)effectToken;
			
			// The token's render flag stays false while the dialog is open; only the OK handler
			// sets it to true.
			token.render = false;
			filter.Amount = token.amount1;
			filter.Radius = token.amount2;
			filter.Threshold = token.amount3;
			filter.Luminance = token.cbox1;
			filter.UseY = token.useY;
			// Forced to true because the radius may have changed with the other values; otherwise
			// only radius and fast-rendering edits pass true.
			filter.newRadius = true;
		
			this.UpdateControls(true);
		}

		protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
					components = null;
                }
                // The dialog creates the filter in its field initializer, so it disposes it here
                // with its other components.
                filter.Dispose();
            }
            base.Dispose( disposing );
        }

		private void InitializeComponent()
		{
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.nAmount1 = new System.Windows.Forms.NumericUpDown();
			this.nAmount2 = new System.Windows.Forms.NumericUpDown();
			this.sAmount1 = new System.Windows.Forms.TrackBar();
			this.sAmount2 = new System.Windows.Forms.TrackBar();
			this.chkLuminance = new System.Windows.Forms.CheckBox();
			this.nAmount3 = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.sAmount3 = new System.Windows.Forms.TrackBar();
			this.buttonAbout = new System.Windows.Forms.Button();
			this.preview1 = new Pribero.preview();
			this.chkFast = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.nAmount1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nAmount2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sAmount1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sAmount2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nAmount3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sAmount3)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(260, 460);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(76, 24);
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.Location = new System.Drawing.Point(176, 460);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(76, 24);
			this.buttonOk.TabIndex = 9;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(28, 421);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(54, 13);
			this.label3.TabIndex = 102;
			this.label3.Text = "Threshold";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(28, 356);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 13);
			this.label1.TabIndex = 100;
			this.label1.Text = "Amount";
			// 
			// nAmount1
			// 
			this.nAmount1.Location = new System.Drawing.Point(392, 356);
			this.nAmount1.Name = "nAmount1";
			this.nAmount1.Size = new System.Drawing.Size(52, 20);
			this.nAmount1.TabIndex = 6;
			this.nAmount1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nAmount1.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.nAmount1.ValueChanged += new System.EventHandler(this.nAmount1_ValueChanged);
			// 
			// nAmount2
			// 
			this.nAmount2.Location = new System.Drawing.Point(392, 388);
			this.nAmount2.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.nAmount2.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.nAmount2.Name = "nAmount2";
			this.nAmount2.Size = new System.Drawing.Size(52, 20);
			this.nAmount2.TabIndex = 7;
			this.nAmount2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nAmount2.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.nAmount2.ValueChanged += new System.EventHandler(this.nAmount2_ValueChanged);
			// 
			// sAmount1
			// 
			this.sAmount1.LargeChange = 1;
			this.sAmount1.Location = new System.Drawing.Point(88, 352);
			this.sAmount1.Maximum = 100;
			this.sAmount1.Name = "sAmount1";
			this.sAmount1.Size = new System.Drawing.Size(300, 45);
			this.sAmount1.TabIndex = 2;
			this.sAmount1.TickFrequency = 10;
			this.sAmount1.TickStyle = System.Windows.Forms.TickStyle.None;
			this.sAmount1.Value = 50;
			this.sAmount1.Scroll += new System.EventHandler(this.sAmount1_ValueChanged);
			// 
			// sAmount2
			// 
			this.sAmount2.LargeChange = 1;
			this.sAmount2.Location = new System.Drawing.Point(88, 384);
			this.sAmount2.Maximum = 200;
			this.sAmount2.Minimum = 5;
			this.sAmount2.Name = "sAmount2";
			this.sAmount2.Size = new System.Drawing.Size(300, 45);
			this.sAmount2.TabIndex = 3;
			this.sAmount2.TickFrequency = 10;
			this.sAmount2.TickStyle = System.Windows.Forms.TickStyle.None;
			this.sAmount2.Value = 50;
			this.sAmount2.ValueChanged += new System.EventHandler(this.sAmount2_ValueChanged);
			// 
			// chkLuminance
			// 
			this.chkLuminance.AutoSize = true;
			this.chkLuminance.Checked = true;
			this.chkLuminance.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLuminance.Location = new System.Drawing.Point(468, 357);
			this.chkLuminance.Name = "chkLuminance";
			this.chkLuminance.Size = new System.Drawing.Size(100, 17);
			this.chkLuminance.TabIndex = 5;
			this.chkLuminance.Text = "Luminance only";
			this.chkLuminance.UseVisualStyleBackColor = true;
			this.chkLuminance.CheckedChanged += new System.EventHandler(this.chkLuminance_CheckedChanged);
			// 
			// nAmount3
			// 
			this.nAmount3.Location = new System.Drawing.Point(392, 420);
			this.nAmount3.Name = "nAmount3";
			this.nAmount3.Size = new System.Drawing.Size(52, 20);
			this.nAmount3.TabIndex = 8;
			this.nAmount3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nAmount3.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.nAmount3.ValueChanged += new System.EventHandler(this.nAmount3_ValueChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(28, 388);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 13);
			this.label2.TabIndex = 101;
			this.label2.Text = "Radius";
			// 
			// sAmount3
			// 
			this.sAmount3.LargeChange = 1;
			this.sAmount3.Location = new System.Drawing.Point(88, 416);
			this.sAmount3.Maximum = 100;
			this.sAmount3.Name = "sAmount3";
			this.sAmount3.Size = new System.Drawing.Size(300, 45);
			this.sAmount3.TabIndex = 4;
			this.sAmount3.TickFrequency = 10;
			this.sAmount3.TickStyle = System.Windows.Forms.TickStyle.None;
			this.sAmount3.Value = 50;
			this.sAmount3.ValueChanged += new System.EventHandler(this.sAmount3_ValueChanged);
			// 
			// buttonAbout
			// 
			this.buttonAbout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAbout.Location = new System.Drawing.Point(344, 460);
			this.buttonAbout.Name = "buttonAbout";
			this.buttonAbout.Size = new System.Drawing.Size(76, 24);
			this.buttonAbout.TabIndex = 11;
			this.buttonAbout.Text = "About";
			this.buttonAbout.UseVisualStyleBackColor = true;
			this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
			// 
			// preview1
			// 
			this.preview1.Dock = System.Windows.Forms.DockStyle.Top;
			this.preview1.Location = new System.Drawing.Point(0, 0);
			this.preview1.Name = "preview1";
			this.preview1.Size = new System.Drawing.Size(594, 344);
			this.preview1.TabIndex = 1;
			this.preview1.Zoom = 100;
			this.preview1.RefreshForm += new System.EventHandler(this.preview1_RefreshForm);
			this.preview1.RandomValues += new System.EventHandler(this.preview1_RandomValues);
			this.preview1.DefaultValues += new System.EventHandler(this.preview1_DefaultValues);
			// 
			// chkFast
			// 
			this.chkFast.AutoSize = true;
			this.chkFast.Location = new System.Drawing.Point(468, 420);
			this.chkFast.Name = "chkFast";
			this.chkFast.Size = new System.Drawing.Size(93, 17);
			this.chkFast.TabIndex = 103;
			this.chkFast.Text = "Fast rendering";
			this.chkFast.UseVisualStyleBackColor = true;
			this.chkFast.CheckedChanged += new System.EventHandler(this.chkFast_CheckedChanged);
			// 
			// UnsharpMaskConfigDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(594, 493);
			this.Controls.Add(this.chkFast);
			this.Controls.Add(this.buttonAbout);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.sAmount3);
			this.Controls.Add(this.sAmount2);
			this.Controls.Add(this.nAmount1);
			this.Controls.Add(this.nAmount2);
			this.Controls.Add(this.preview1);
			this.Controls.Add(this.sAmount1);
			this.Controls.Add(this.nAmount3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.chkLuminance);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "UnsharpMaskConfigDialog";
			this.Text = "Unsharp Mask";
			this.Load += new System.EventHandler(this.UnsharpMaskConfigDialog_Load);
			this.Controls.SetChildIndex(this.chkLuminance, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.nAmount3, 0);
			this.Controls.SetChildIndex(this.sAmount1, 0);
			this.Controls.SetChildIndex(this.preview1, 0);
			this.Controls.SetChildIndex(this.nAmount2, 0);
			this.Controls.SetChildIndex(this.nAmount1, 0);
			this.Controls.SetChildIndex(this.sAmount2, 0);
			this.Controls.SetChildIndex(this.sAmount3, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.buttonOk, 0);
			this.Controls.SetChildIndex(this.buttonAbout, 0);
			this.Controls.SetChildIndex(this.chkFast, 0);
			((System.ComponentModel.ISupportInitialize)(this.nAmount1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nAmount2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sAmount1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sAmount2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nAmount3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sAmount3)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void nAmount1_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			// sAmount1 is wired to Scroll, which only user movement raises, so this assignment
			// does not call back into sAmount1_ValueChanged.
			this.sAmount1.Value = (int)this.nAmount1.Value;
			// Repaints the form before the preview render, which can take a while.
			this.Update();
			this.RefreshFilter(false, false);
		}

		private void nAmount2_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			this.sAmount2.Value = (int)this.nAmount2.Value;
			this.Update();
			// Radius edits pass true so the filter is told the radius changed.
			this.RefreshFilter(true, false);
		}

		private void nAmount3_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			this.sAmount3.Value = (int)this.nAmount3.Value;
			this.Update();
			this.RefreshFilter(false, false);
		}

		private void sAmount1_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			this.nAmount1.Value = this.sAmount1.Value;
			this.Update();
			this.RefreshFilter(false, false);
		}

		private void sAmount2_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			this.nAmount2.Value = this.sAmount2.Value;
			this.Update();
			this.RefreshFilter(true, false);
		}

		private void sAmount3_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			this.nAmount3.Value = this.sAmount3.Value;
			this.Update();
			this.RefreshFilter(false, false);
		}

		private void chkLuminance_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			this.RefreshFilter(false, true);
		}

		private void chkFast_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			// Fast rendering changes UseY, and it is passed with newRadius true like a radius
			// edit.
			this.RefreshFilter(true, true);
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			((UnsharpMaskConfigToken)EffectToken).render = true;
			((UnsharpMaskConfigToken)EffectToken).amount1 = (int)this.nAmount1.Value;
			((UnsharpMaskConfigToken)EffectToken).amount2 = (int)this.nAmount2.Value;
			((UnsharpMaskConfigToken)EffectToken).amount3 = (int)this.nAmount3.Value;
			((UnsharpMaskConfigToken)EffectToken).cbox1 = this.chkLuminance.Checked;
			((UnsharpMaskConfigToken)EffectToken).useY = !chkFast.Checked;
			this.FinishTokenUpdate();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void UnsharpMaskConfigDialog_Load(object sender, System.EventArgs e)
		{
			((UnsharpMaskConfigToken)EffectToken).render = false;
			// The preview gets a bitmap aliased from the source surface and the shared filter
			// before the first render.
			preview1.filterPreview.Image = EffectSourceSurface.CreateAliasedBitmap();
			preview1.filterPreview.Filter = filter;
			this.preview1.EnableNavigate();
			// First render, with newRadius true and the wait cursor shown.
			this.RefreshFilter(true, true);
		}

		private void buttonAbout_Click(object sender, System.EventArgs e)
		{
			FormAbout dlg = new FormAbout();
			dlg.ShowDialog();
			dlg.Dispose();
			dlg = null;
		}

		private void UpdateControls(bool refresh)
		{
			updating = true;
			this.Cursor=Cursors.WaitCursor;
			try
			{
				// Each line sets the slider first and then the number box from the same filter
				// value. A value outside a control's range makes the setter throw, for example a
				// Radius of 3 against the minimum of 5; the empty catch then skips the remaining
				// lines.
				this.nAmount1.Value = sAmount1.Value = filter.Amount;
				this.nAmount2.Value = sAmount2.Value = filter.Radius;
				this.nAmount3.Value = sAmount3.Value = filter.Threshold;
				this.chkLuminance.Checked = filter.Luminance;
				this.chkFast.Checked = !filter.UseY;
				filter.newRadius = true;
				if (refresh)
					this.preview1.filterPreview.RefreshFilter();
			}
			catch {}
			// Reset after the try, so the handlers resume even when a control rejected a value.
			updating = false;
			this.Cursor=Cursors.Default;
		}

		private void RefreshFilter(bool newRadius, bool waitCursor)
		{
			if (waitCursor)
				this.Cursor=Cursors.WaitCursor;
			try
			{
				// Reads the sliders, not the number boxes; every number handler copies its value
				// into its slider before calling this.
				filter.Amount = sAmount1.Value;
				filter.Radius = sAmount2.Value;
				filter.Threshold = sAmount3.Value;
				filter.Luminance = chkLuminance.Checked;
				filter.UseY = !chkFast.Checked;
				filter.newRadius = newRadius;
				this.preview1.filterPreview.RefreshFilter();
			}
			catch {}
			this.Cursor=Cursors.Default;
		}

		private void preview1_RandomValues(object sender, System.EventArgs e)
		{
			this.Cursor=Cursors.WaitCursor;
			try
			{
				Random rnd = new Random();
				// Next(101) gives 0 to 100, and 5 + Next(196) gives 5 to 200, matching the slider
				// ranges. Threshold is 0 to 50 half of the time and 0 otherwise. UseY is left as
				// it was.
				filter.Amount = rnd.Next(101);
				filter.Radius = 5 + rnd.Next(196);
				filter.Threshold = (rnd.Next(100) % 2 == 0 ? rnd.Next(51) : 0);
				filter.Luminance = (rnd.Next(100) % 2 == 0);
				this.UpdateControls(true);
			}
			catch{}
			this.Cursor = Cursors.Default;
		}

		private void preview1_DefaultValues(object sender, System.EventArgs e)
		{
			this.Cursor=Cursors.WaitCursor;
			try
			{
				// Init resets the filter's values, and UpdateControls then reloads the controls
				// from it and re-renders.
				filter.Init();
				this.UpdateControls(true);
			}
			catch {}
			this.Cursor=Cursors.Default;
		}

		private void preview1_RefreshForm(object sender, System.EventArgs e)
		{
			// Raised by the preview; the whole dialog is repainted.
			this.Refresh();
		}
	}
}
