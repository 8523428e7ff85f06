/*
 * Tests for the unsharp mask settings dialog. Each test draws an edge picture, opens the dialog on
 * it and drives its controls by name. It checks that the numeric boxes, their sliders and the
 * rendered preview stay in step. Preview output is taken as an int array from Pictures.Shown and
 * compared before and after each action.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using Xunit;

namespace UnsharpMask.Tests
{
	public class PreviewTests
	{
		/// <summary>
		/// Reads a named NumericUpDown, so the asserts compare decimals rather than slider ints.
		/// </summary>
		static decimal Value(Control dialog, string name)
		{
			return Pictures.Find<NumericUpDown>(dialog, name).Value;
		}

		[Fact]
		public void RandomAndDefaultSetTheControlsAndThePreviewFollows()
		{
			using (Bitmap picture = Pictures.Edge(60, 40))
			using (Surface src = Pictures.SurfaceOf(picture))
			{
				EffectConfigDialog dialog = Pictures.OpenDialog(new UnsharpMaskEffect(), src);
				// Fast mode is switched on first so the later Default click can be seen to clear
				// it.
				Pictures.Find<CheckBox>(dialog, "chkFast").Checked = true;
				int[] before = Pictures.Shown(dialog);

				Pictures.Find<Button>(dialog, "buttonRandom").PerformClick();
				Assert.InRange(Value(dialog, "nAmount1"), 0, 100);
				Assert.InRange(Value(dialog, "nAmount2"), 5, 200);
				Assert.InRange(Value(dialog, "nAmount3"), 0, 50);
				// Rejects a random result that equals the default pair 20 and 60.
				Assert.False(Value(dialog, "nAmount1") == 20 && Value(dialog, "nAmount2") == 60);
				// The slider must mirror the box, truncated to int.
				Assert.Equal((int)Value(dialog, "nAmount2"), Pictures.Find<TrackBar>(dialog, "sAmount2").Value);
				Assert.NotEqual(before, Pictures.Shown(dialog));

				Pictures.Find<Button>(dialog, "buttonDefault").PerformClick();
				Assert.Equal(new decimal[] { 20, 60, 0 }, new[] { Value(dialog, "nAmount1"), Value(dialog, "nAmount2"), Value(dialog, "nAmount3") });
				Assert.False(Pictures.Find<CheckBox>(dialog, "chkLuminance").Checked);
				Assert.False(Pictures.Find<CheckBox>(dialog, "chkFast").Checked);
				dialog.Close();
			}
		}

		[Fact]
		public void PreviewFollowsTheAmount()
		{
			using (Bitmap picture = Pictures.Edge(60, 40))
			using (Surface src = Pictures.SurfaceOf(picture))
			{
				EffectConfigDialog dialog = Pictures.OpenDialog(new UnsharpMaskEffect(), src);
				int[] before = Pictures.Shown(dialog);
				Pictures.Find<NumericUpDown>(dialog, "nAmount1").Value = 90;
				Assert.Equal(90, Pictures.Find<TrackBar>(dialog, "sAmount1").Value);
				Assert.NotEqual(before, Pictures.Shown(dialog));
				dialog.Close();
			}
		}

		/// <summary>
		/// Calls the protected OnMouseDown, OnMouseMove or OnMouseUp by reflection, as a left click
		/// at (x, y).
		/// </summary>
		static void Mouse(Control view, string method, int x, int y)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		[Fact]
		public void ZoomInAndDragChangeWhatTheViewShows()
		{
			using (Bitmap picture = Pictures.Edge(160, 100))
			using (Surface src = Pictures.SurfaceOf(picture))
			{
				EffectConfigDialog dialog = Pictures.OpenDialog(new UnsharpMaskEffect(), src);
				Pribero.preview preview = Pictures.Find<Pribero.preview>(dialog, "preview1");
				int refreshed = 0;
				preview.RefreshForm += delegate { refreshed++; };
				int[] shown = Pictures.Shown(dialog);

				Pictures.Find<Button>(dialog, "buttonZoomIn").PerformClick();
				Pictures.Find<Button>(dialog, "buttonZoomIn").PerformClick();
				Assert.Equal(400, preview.Zoom);
				// The first argument is read before the assignment, so this compares old with new
				// output and keeps the new one as the baseline for the drag.
				Assert.NotEqual(shown, shown = Pictures.Shown(dialog));

				Control view = preview.filterPreview;
				Mouse(view, "OnMouseDown", 100, 100);
				Mouse(view, "OnMouseMove", 200, 150);
				Mouse(view, "OnMouseUp", 200, 150);
				Assert.NotEqual(shown, Pictures.Shown(dialog));
				// The test expects one RefreshForm per mouse call: down, move and up.
				Assert.Equal(3, refreshed);

				Pictures.Find<Button>(dialog, "buttonZoomOut").PerformClick();
				// One zoom-out takes the zoom from 400 to 200.
				Assert.Equal(200, preview.Zoom);
				dialog.Close();
			}
		}
	}
}
