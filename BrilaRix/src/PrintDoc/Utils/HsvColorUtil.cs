/*
 * Converts an RGB color to HSV. Value is the largest component and saturation is the spread
 * divided by that value. Hue comes from whichever component is largest and is scaled to degrees in
 * [0, 360).
 */
namespace BrilaRix.PrintDoc.Utils
{
    public class HsvColorUtil
    {
        protected static HsvColorUtil Instance = new HsvColorUtil();

        public static HsvColorUtil GetInstance()
        {
            return Instance;
        }
        protected HsvColorUtil()
        {
        }

        public Hsv Rgb2Hsv(Rgb rgbColor)
        {
            Hsv hsvColor;

            double min = rgbColor.r < rgbColor.g ? rgbColor.r : rgbColor.g;
            min = min < rgbColor.b ? min : rgbColor.b;

            double max = rgbColor.r > rgbColor.g ? rgbColor.r : rgbColor.g;
            max = max > rgbColor.b ? max : rgbColor.b;

            hsvColor.v = max;
            double delta = max - min;

            // When the components are nearly equal the color is a gray, so hue and saturation are
            // both set to 0.
            if (delta < 0.00001)
            {
                hsvColor.s = 0;
                hsvColor.h = 0;
                
                return hsvColor;
            }

            if (max > 0.0)
            {
                hsvColor.s = (delta / max);
            }
            else
            {
                // This is reached only when the spread is not tiny but the maximum is at most
                // zero, meaning some components are negative. Hue is NaN in that case.
                hsvColor.s = 0.0;
                hsvColor.h = double.NaN;
                
                return hsvColor;
            }

            // For example, r=1, g=0, b=0.5 gives delta 1 and a raw hue of -0.5. Times 60 that is
            // -30, which wraps to 330.
            if (rgbColor.r >= max)
                hsvColor.h = (rgbColor.g - rgbColor.b) / delta;
            else
                if (rgbColor.g >= max)
                hsvColor.h = 2.0 + (rgbColor.b - rgbColor.r) / delta;
            else
                hsvColor.h = 4.0 + (rgbColor.r - rgbColor.g) / delta;

            hsvColor.h *= 60.0;

            if (hsvColor.h < 0.0)
                hsvColor.h += 360.0;

            return hsvColor;
        }
    }
}
