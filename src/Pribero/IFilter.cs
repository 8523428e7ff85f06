namespace Pribero
{
	using System.Drawing;

	/// <summary>
	/// A filter that transforms an image, as the preview uses it.
	/// </summary>
	public interface IFilter
	{
		/// <summary>
		/// Applies the filter to the given image and returns the transformed image.
		/// </summary>
		/// <param name="srcImg">Source image.</param>
		/// <returns>Transformed image.</returns>
		Bitmap Apply(Bitmap srcImg);
	}
}
