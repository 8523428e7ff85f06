namespace Pribero
{
	using System;

	/// <summary>
	/// A color as red, green and blue bytes.
	/// </summary>
	public class RGB
	{
		public byte Red;
		public byte Green;
		public byte Blue;
	}

	/// <summary>
	/// A color as hue (degrees), saturation and luminance (0 to 1), as Color.GetHue,
	/// GetSaturation and GetBrightness give them.
	/// </summary>
	public class HSL
	{
		public int Hue;
		public float Saturation;
		public float Luminance;

		public HSL(int hue,float saturation,float luminance)
		{
			Hue=hue;
			Saturation=saturation;
			Luminance=luminance;
		}
	}

	/// <summary>
	/// Conversions between color models.
	/// </summary>
	public sealed class ColorConverter
	{
		private ColorConverter()
		{
		}

		/// <summary>
		/// Converts hsl and writes the result into rgb.
		/// </summary>
		/// <param name="hsl">Color to convert.</param>
		/// <param name="rgb">Receives the converted color.</param>
		public static void HSL2RGB(HSL hsl,RGB rgb)
		{
			double h=hsl.Hue/360.0,s=hsl.Saturation,l=hsl.Luminance;
			double q=(l<0.5?l*(1+s):l+s-l*s);
			double p=2*l-q;
			rgb.Red=ToByte(p,q,h+1.0/3);
			rgb.Green=ToByte(p,q,h);
			rgb.Blue=ToByte(p,q,h-1.0/3);
		}

		// One channel from the hue's position t on the color wheel (0 to 1).
		private static byte ToByte(double p,double q,double t)
		{
			t-=Math.Floor(t);
			double c;
			if (t<1.0/6)
				c=p+(q-p)*6*t;
			else if (t<0.5)
				c=q;
			else if (t<2.0/3)
				c=p+(q-p)*(2.0/3-t)*6;
			else
				c=p;
			return (byte)Math.Max(0,Math.Min(255,Math.Round(c*255)));
		}
	}
}
