using System;
using PaintDotNet.Effects;
namespace PaintDotNet.Effects
{
	/// <summary>
	/// Settings of the unsharp mask, written by the dialog and read by the effect's render.
	/// </summary>
	public class UnsharpMaskConfigToken : EffectConfigToken
	{
		/// <summary>
		/// False while the dialog is open; OK sets it true and the effect then renders.
		/// </summary>
		public bool render;

		/// <summary>
		/// Amount (0 to 100).
		/// </summary>
		public int amount1;

		/// <summary>
		/// Radius (5 to 200).
		/// </summary>
		public int amount2;

		/// <summary>
		/// Threshold (0 to 100).
		/// </summary>
		public int amount3;

		/// <summary>
		/// Luminance only.
		/// </summary>
		public bool cbox1;

		/// <summary>
		/// Blur in Y-direction as well (false for fast rendering).
		/// </summary>
		public bool useY;

		public UnsharpMaskConfigToken(bool render, int amount1, int amount2, int amount3, bool cbox1, bool useY)
		{
			this.render = render;
			this.amount1 = amount1;
			this.amount2 = amount2;
			this.amount3 = amount3;
			this.cbox1 = cbox1;
			this.useY = useY;
		}
	}
}
