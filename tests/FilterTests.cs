/*
 * Checks the Pribero filters on small made-up pictures by exact pixel values. It covers the
 * unsharp mask's formula and threshold, its luminance mode, radius range and blur reuse, both blur
 * directions, the chessboard and HSL to RGB.
 */
using System;
using System.Drawing;
using System.Linq;
using Pribero;
using Xunit;

namespace UnsharpMask.Tests
{
	public class FilterTests
	{
		/// <summary>
		/// Shifts 0, 8, 16 and 24 pick blue, green, red and alpha of a ToArgb value. The mask drops
		/// the sign bits that &gt;&gt; carries in.
		/// </summary>
		static int Channel(int argb, int shift)
		{
			return (argb >> shift) & 255;
		}

		[Fact]
		public void UnsharpMaskFollowsItsFormulaAndThreshold()
		{
			using (Bitmap picture = Pictures.Edge(40, 20))
			using (Bitmap blurred = new Blur(10, true).Apply(picture))
			{
				int[] src = Pictures.Pixels(picture), blur = Pictures.Pixels(blurred);
				int unchangedAtZero = 0, unchangedAtThreshold = 0;
				foreach (int threshold in new[] { 0, 8 })
				{
					Pribero.UnsharpMask filter = new Pribero.UnsharpMask();
					filter.Amount = 30;
					filter.Radius = 10;
					filter.Threshold = threshold;
					using (Bitmap sharpened = filter.Apply(picture))
					{
						int[] dst = Pictures.Pixels(sharpened);
						for (int i = 0; i < src.Length; i++)
						{
							foreach (int shift in new[] { 0, 8, 16 })
							{
								int s = Channel(src[i], shift), b = Channel(blur[i], shift);
								// With Amount 30 this is s + 3(s - b), truncated and clamped. For
								// s 100: b 90 gives 130, while b 95 differs by only 5 and stays
								// 100 at threshold 8.
								int expected = Math.Abs(s - b) >= threshold ? Math.Max(0, Math.Min(255, (40 * s - 30 * b) / 10)) : s;
								Assert.Equal(expected, Channel(dst[i], shift));
								// At threshold 0, a channel unlike its blur stays unchanged only
								// when clamped at 0 or 255, so threshold 8 must leave more
								// unchanged.
								if (expected == s && s != b)
								{
									if (threshold == 0) unchangedAtZero++; else unchangedAtThreshold++;
								}
							}
							Assert.Equal(Channel(src[i], 24), Channel(dst[i], 24));
						}
					}
				}
				Assert.True(unchangedAtThreshold > unchangedAtZero);

				// A blur kept for one picture is not reused on another after a setter.
				Pribero.UnsharpMask reused = new Pribero.UnsharpMask();
				reused.Radius = 10;
				reused.Apply(picture).Dispose();
				reused.Amount = 30;
				// A uniform gray blurs to itself and so must come out unchanged; a blur kept from
				// the edge picture would alter it.
				using (Bitmap gray = Pictures.Make(40, 20, (x, y) => Color.Gray))
				using (Bitmap sharpened = reused.Apply(gray))
					Assert.Equal(Pictures.Pixels(gray), Pictures.Pixels(sharpened));
			}
		}

		[Fact]
		public void LuminanceOnlyKeepsHueAndTakesTheSharpenedBrightness()
		{
			using (Bitmap picture = Pictures.Make(40, 10, (x, y) => x < 20 ? Color.FromArgb(200, 60, 60) : Color.FromArgb(60, 180, 60)))
			{
				Pribero.UnsharpMask filter = new Pribero.UnsharpMask();
				filter.Radius = 10;
				using (Bitmap plain = filter.Apply(picture))
				{
					filter.Luminance = true;
					using (Bitmap luminance = filter.Apply(picture))
					{
						int[] src = Pictures.Pixels(picture), p = Pictures.Pixels(plain), l = Pictures.Pixels(luminance);
						for (int i = 0; i < src.Length; i++)
						{
							Color s = Color.FromArgb(src[i]), c = Color.FromArgb(l[i]);
							// Hue may move by 2 degrees and brightness by 0.01, allowing for
							// rounding through bytes.
							Assert.InRange(c.GetHue(), s.GetHue() - 2, s.GetHue() + 2);
							Assert.InRange(c.GetBrightness(), Color.FromArgb(p[i]).GetBrightness() - 0.01f, Color.FromArgb(p[i]).GetBrightness() + 0.01f);
						}
						Assert.NotEqual(src, l);
					}
				}
			}
		}

		[Fact]
		public void RadiusBelowTheBlursRangeIsIgnored()
		{
			Pribero.UnsharpMask filter = new Pribero.UnsharpMask();
			filter.Radius = 4;
			// The setter keeps the default 60 instead of taking 4, and Apply must still work
			// afterwards.
			Assert.Equal(60, filter.Radius);
			using (Bitmap picture = Pictures.Edge(20, 10))
				filter.Apply(picture).Dispose();
		}

		[Fact]
		public void BlurInXOnlyKeepsRowsAndYBlursAlphaToTheBottom()
		{
			// Rows differ and each row is even, with alpha equal to red.
			using (Bitmap stripes = Pictures.Make(30, 30, (x, y) => y % 6 < 3 ? Color.FromArgb(250, 250, 0, 0) : Color.FromArgb(10, 10, 0, 0)))
			{
				// Every row is one color, so blurring along rows alone leaves each pixel as it
				// was.
				using (Bitmap xOnly = new Blur(10, false).Apply(stripes))
					Assert.Equal(Pictures.Pixels(stripes), Pictures.Pixels(xOnly));
				using (Bitmap standard = new Blur().Apply(stripes))
					Assert.Equal(stripes.Size, standard.Size);
				using (Bitmap both = new Blur(10, true).Apply(stripes))
				{
					int[] dst = Pictures.Pixels(both);
					Assert.NotEqual(Pictures.Pixels(stripes), dst);
					// Alpha equals red in each source pixel, and the two are expected to stay
					// equal after blurring both ways.
					Assert.All(dst, argb => Assert.Equal(Channel(argb, 16), Channel(argb, 24)));
				}
			}
		}

		[Fact]
		public void LayerBackGroundDrawsAChessboard()
		{
			LayerBackGround background = new LayerBackGround(5);
			Assert.Equal("Layer Background", background.Name());
			using (Bitmap board = background.Apply(new Bitmap(12, 12)))
			{
				Color gray = Color.FromArgb(192, 192, 192), white = Color.White;
				// Squares are 5 pixels and start gray. (4,4) is still in the first square, (5,0)
				// and (0,5) are its white neighbors, and (11,11) lies in square (2,2), gray again.
				Assert.Equal(gray.ToArgb(), board.GetPixel(0, 0).ToArgb());
				Assert.Equal(gray.ToArgb(), board.GetPixel(4, 4).ToArgb());
				Assert.Equal(white.ToArgb(), board.GetPixel(5, 0).ToArgb());
				Assert.Equal(white.ToArgb(), board.GetPixel(0, 5).ToArgb());
				Assert.Equal(gray.ToArgb(), board.GetPixel(5, 5).ToArgb());
				Assert.Equal(gray.ToArgb(), board.GetPixel(11, 11).ToArgb());
			}
		}

		[Fact]
		public void HSL2RGBGivesKnownColors()
		{
			foreach (Color known in new[] { Color.Red, Color.Yellow, Color.Lime, Color.Blue, Color.Magenta, Color.Black, Color.White, Color.FromArgb(102, 153, 204) })
			{
				RGB rgb = new RGB();
				// Hue is cut to whole degrees, so each color has a whole hue. For 102,153,204: hue
				// 210, s 0.5 and l 0.6 give q 0.8 and p 0.4, and the channels come out 0.4, 0.6,
				// 0.8.
				Pribero.ColorConverter.HSL2RGB(new HSL((int)known.GetHue(), known.GetSaturation(), known.GetBrightness()), rgb);
				Assert.Equal(new[] { known.R, known.G, known.B }, new[] { rgb.Red, rgb.Green, rgb.Blue });
			}
		}
	}
}
