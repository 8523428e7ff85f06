namespace Pribero
{
	using System;
	using System.Drawing.Imaging;

	/// <summary>
	/// Blur filter.
	/// </summary>
	public sealed class Blur : Correlation2
	{
		/// <summary>
		/// Gets or sets blur radius.
		/// </summary>
		public int Radius
		{
			get {return radius;}
			set
			{
				// Values outside 5..200 and the current value are ignored. Only an accepted change
				// rebuilds the kernel.
				if (value>=5 && value<=200)
					if (value!=radius)
					{
						radius=value;
						UpdateKernel();
					}
			}
		}

		int radius=4;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public Blur()
		{
			// Builds the kernel of the default radius, so Apply works before Radius is set or when
			// it rejects a value.
			UpdateKernel();
		}

		/// <summary>
		/// Constructor setting important properties.
		/// </summary>
		/// <param name="radius">Blur radius.</param>
		/// <param name="useY">Use this correlation filter also in Y-direction.</param>
		public Blur(int radius,bool useY) : this()
		{
			Radius=radius;
			this.useY=useY;
		}
		
		// This is a kind of gaussian blur:
		void UpdateKernel()
		{
			int i,s,d;

			// Calculate kernel size, about 50% of the radius.
			d=(radius*50+100)/100;	// rel to abs
				
			// Kernel sizes must be uneven (to have center pixel).
			if (d%2==0 && d>0)
			{d--;}
			// Smallest allowed kernel size.
			if (d<3) return;
			// Save current size.
			size=d;

			if (factors!=null)
				factors=null;
			factors=new int[size];

			d/=2;
			// With radius 60, c = 7200. The exponents use integer division, so the center and taps
			// 1..8 are 20, taps 9..11 are 7, and taps 12..14 are 2.
			int c=2*radius*radius;
			// Gaussian:
			// exp(-x²/2d²)
			// Maximum has center pixel.
			double cen=Math.Exp(d*d*100/c);
			div=((factors[d]=(int)(cen)));
			// Left and right taps:
			for (i=1;i<=d;i++)
			{
				s=(int)(cen*(Math.Exp(-i*i*100/c)));
				factors[d+i]=s;
				factors[d-i]=s;
				div+=2*s;
			}
		}
	}
}
