// Stand-in for the host image editor's API: the base that the host creates effects by. It is not the
// host's code.
namespace PaintDotNet.Effects
{
	using System.Drawing;

	/// <summary>
	/// An effect of the host's menu.
	/// </summary>
	public abstract class Effect
	{
		protected Effect(string name, Image image)
		{
			Name=name;
			Image=image;
		}

		/// <summary>
		/// The menu entry's text.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// The menu entry's image.
		/// </summary>
		public Image Image { get; private set; }

		/// <summary>
		/// Returns the dialog that edits the effect's settings.
		/// </summary>
		public abstract EffectConfigDialog CreateConfigDialog();

		/// <summary>
		/// Renders the effect of src into dst within the given rectangles.
		/// </summary>
		public abstract void Render(EffectConfigToken parameters, Surface dst, Surface src, Rectangle[] rois);
	}
}
