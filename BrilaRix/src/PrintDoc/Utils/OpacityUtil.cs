using System;

namespace BrilaRix.PrintDoc.Utils
{
	/// <summary>
	/// Provides opacity operations.
	/// </summary>
	public class OpacityUtil
	{
		/// <summary>
		/// Returns opacity util instance
		/// </summary>
		/// <returns>opacity util</returns>
		public static OpacityUtil GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Adjust opacity to 0..1 range.
		/// </summary>
		/// <param name="opacity">opacity in 0..1 or in 0..255 range</param>
		public double AdjustOpacity(double opacity)
		{
			// Exactly 1 is read as full opacity on the 0..1 scale, not as 1/255.
			if (opacity >= 0 && opacity <= 1)
			{
				return opacity;
			}
			if (opacity > 1 && opacity <= 255)
			{
				// E.g. 128 becomes about 0.502.
				opacity /= 255;
			}
			else
			{
				// Negative values, values above 255 and NaN all become fully opaque.
				opacity = 1;
			}
		
			return opacity;
		}

		// a and b could be in 0..1 or 0..255 range. We need to convert all to 0..1.
		/// <summary>
		/// Combines opacities in 0..1/0..255 ranges. Returns combined opacity in 0..1 range.
		/// </summary>
		/// <param name="a">opacity A</param>
		/// <param name="b">opacity B</param>
		public double CombineOpacity(double a, double b)
		{
			// E.g. 128 and 0.5 combine to about 0.251.
			return AdjustOpacity(a) * AdjustOpacity(b);
		}

		/// <summary>
		/// Compares two opacity values in 0..1/0..255 ranges. True if both are equal after adjusting to 0..1 range.
		/// </summary>
		/// <param name="a">opacity A</param>
		/// <param name="b">opacity B</param>
		public bool Equal(double a, double b)
		{
			a = AdjustOpacity(a);
			b = AdjustOpacity(b);

			// 255 and 1.0 compare equal because both adjust to 1.
			return Math.Abs(a - b) <= 0.00001;
		}

		protected static OpacityUtil Instance = new OpacityUtil();
	}
}
