/*
 * Line geometry helpers. Solve applies Cramer's rule to a 2x2 system through Determ, and
 * GetIntercectionPoint uses it to intersect two infinite lines, each given by two points.
 */
using System.Windows;

namespace BrilaRix.PrintDoc.Utils
{
	public class MathUtil
	{
		public static MathUtil GetInstance()
		{
			return Insatnce;
		}

		public double Determ(double a11, double a12, double a21, double a22)
		{
			return a11*a22 - a12*a21;
		}

		public Point Solve(double a11, double a12, double a21, double a22, double a, double b)
		{
			double det = Determ(a11, a12, a21, a22);
			double detA = Determ(a, a12, b, a22);
			double detB = Determ(a11, a, a21, b);

			return new Point(detA/det, detB/det);
		}

		public Point? GetIntercectionPoint(Point p1, Point p2, Point l1, Point l2)
		{
			Vector lineP = new Vector(p1.X - p2.X, p1.Y - p2.Y);
			Vector lineL = new Vector(l1.X - l2.X, l1.Y - l2.Y);

			double lineP_A = lineP.X;
			double lineP_B = lineP.Y;
			double lineL_A = lineL.X;
			double lineL_B = lineL.Y;

			double lineP_C = p1.X * lineP.Y - p1.Y * lineP.X;
			double lineL_C = l1.X * lineL.Y - l1.Y * lineL.X;

			// Each line becomes B*x - A*y = C, where (A, B) is its direction. For example,
			// (0,0)-(2,2) and (0,2)-(2,0) give det -8 and the point (1,1).
			Point point = Solve(lineP_B, -lineP_A, lineL_B, -lineL_A, lineP_C, lineL_C);

			// Parallel or coincident lines make the determinant zero, so the division yields
			// infinity or NaN and the result is null.
			if (!IsValidNumber(point.X) || !IsValidNumber(point.Y))
			{
				return null;
			}

			return point;
		}

		protected bool IsValidNumber(double d)
		{
			return !double.IsInfinity(d) && !double.IsNaN(d);
		}

		protected static MathUtil Insatnce = new MathUtil();
	}
}
