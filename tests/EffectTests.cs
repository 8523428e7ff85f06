/*
 * Drives the plug-in as the host would: the dialog is shown without blocking, its controls are set
 * and clicked by name, and the result is compared with the filter called directly. Renaming
 * nAmount1, nAmount2, nAmount3, chkFast, buttonOk, buttonAbout, pictureIcon or labelName breaks
 * these tests.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using Xunit;

namespace UnsharpMask.Tests
{
	public class EffectTests
	{
		[Fact]
		public void OkRendersTheDialogsSettingsIntoThePicture()
		{
			Effect effect = new UnsharpMaskEffect();
			Assert.Equal("Unsharp Mask", effect.Name);
			using (Bitmap picture = Pictures.Edge(60, 40))
			using (Surface src = Pictures.SurfaceOf(picture))
			using (Surface dst = new Surface(60, 40))
			{
				EffectConfigDialog dialog = Pictures.OpenDialog(effect, src);
				Pictures.Find<NumericUpDown>(dialog, "nAmount1").Value = 50;
				Pictures.Find<NumericUpDown>(dialog, "nAmount2").Value = 20;
				Pictures.Find<NumericUpDown>(dialog, "nAmount3").Value = 3;
				Pictures.Find<CheckBox>(dialog, "chkFast").Checked = true;
				Pictures.Find<Button>(dialog, "buttonOk").PerformClick();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);

				effect.Render(dialog.EffectToken, dst, src, new Rectangle[] { src.Bounds });

				Pribero.UnsharpMask filter = new Pribero.UnsharpMask();
				filter.Amount = 50;
				filter.Radius = 20;
				filter.Threshold = 3;
				// Checking chkFast is expected to turn off the Y blur, matching useY false in the
				// token.
				filter.UseY = false;
				using (Bitmap expected = filter.Apply(picture))
					Assert.Equal(Pictures.Pixels(expected), Pictures.Pixels(dst));
				// Makes sure the comparison above is not passed by a render that leaves the
				// picture as it was.
				Assert.NotEqual(Pictures.Pixels(picture), Pictures.Pixels(dst));
			}
		}

		[Fact]
		public void WhileRenderIsFalseTheSourceIsCopiedUnchanged()
		{
			using (Bitmap picture = Pictures.Edge(30, 20))
			using (Surface src = Pictures.SurfaceOf(picture))
			using (Surface dst = new Surface(30, 20))
			{
				// With render false, the settings are ignored and the source must reach dst
				// unchanged.
				new UnsharpMaskEffect().Render(new UnsharpMaskConfigToken(false, 100, 20, 0, false, true), dst, src, new Rectangle[] { src.Bounds });
				Assert.Equal(Pictures.Pixels(picture), Pictures.Pixels(dst));
			}
		}

		[Fact]
		public void AboutButtonShowsTheAboutBoxAndOkClosesIt()
		{
			Effect effect = new UnsharpMaskEffect();
			Assert.NotNull(effect.Image);
			using (Surface src = new Surface(10, 10))
			{
				EffectConfigDialog dialog = Pictures.OpenDialog(effect, src);
				FormAbout about = null;
				Image icon = null;
				string text = null;
				// The timer's ticks run through the message loop while the About button's click is
				// handled. A tick finds the open About box, reads its icon and label, and clicks
				// its OK. If no tick found the box before the click returned, about stays null and
				// the asserts fail.
				Timer timer = new Timer { Interval = 200 };
				timer.Tick += delegate
				{
					about = Application.OpenForms.OfType<FormAbout>().FirstOrDefault();
					if (about == null)
						return;
					timer.Stop();
					icon = Pictures.Find<PictureBox>(about, "pictureIcon").Image;
					text = Pictures.Find<Label>(about, "labelName").Text;
					Pictures.Find<Button>(about, "buttonOk").PerformClick();
				};
				timer.Start();
				Pictures.Find<Button>(dialog, "buttonAbout").PerformClick();
				Assert.NotNull(about);
				Assert.Equal(DialogResult.OK, about.DialogResult);
				Assert.NotNull(icon);
				Assert.Contains("Unsharp Mask", text);
				dialog.Close();
			}
		}
	}
}
