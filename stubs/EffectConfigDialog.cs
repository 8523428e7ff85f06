// Stand-in for the host image editor's API: the base of an effect's settings dialog. It is not the
// host's code.
namespace PaintDotNet.Effects
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Settings dialog of an effect. The host sets EffectSourceSurface before showing it and reads
	/// EffectToken after OK.
	/// </summary>
	public class EffectConfigDialog : Form
	{
		/// <summary>
		/// The settings the dialog edits.
		/// </summary>
		protected EffectConfigToken theEffectToken;

		public EffectConfigDialog()
		{
			InitialInitToken();
		}

		public EffectConfigToken EffectToken
		{
			get {return theEffectToken;}
		}

		/// <summary>
		/// The picture the effect is applied to.
		/// </summary>
		public Surface EffectSourceSurface { get; set; }

		/// <summary>
		/// Creates the first token.
		/// </summary>
		protected virtual void InitialInitToken()
		{
		}

		/// <summary>
		/// Copies the controls into the token.
		/// </summary>
		protected virtual void InitTokenFromDialog()
		{
		}

		/// <summary>
		/// Copies the token into the controls.
		/// </summary>
		protected virtual void InitDialogFromToken(EffectConfigToken effectToken)
		{
		}

		/// <summary>
		/// Called by the dialog when its settings are final.
		/// </summary>
		protected void FinishTokenUpdate()
		{
			InitTokenFromDialog();
		}

		/// <summary>
		/// Fills the controls from the token before the Load handlers run.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			InitDialogFromToken(theEffectToken);
			base.OnLoad(e);
		}
	}
}
