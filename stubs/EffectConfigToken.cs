// Stand-in for the host image editor's API: the base of an effect's settings. It is not the host's
// code.
namespace PaintDotNet.Effects
{
	/// <summary>
	/// Base of the settings that a dialog fills and the effect renders with.
	/// </summary>
	public class EffectConfigToken
	{
	}
}
