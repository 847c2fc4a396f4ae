/*
 * Base for anything placed in a BlockLine: layout sets Bounds, then Draw renders the item at them.
 */
using System;
using System.Windows;

namespace BrilaRix.PrintDoc
{
	/// <summary>
	/// Drawn element
	/// </summary>
	public abstract class RenderingBlock : IDisposable
	{
		public Rect Bounds { get; set; }

		public abstract void Draw();

		public abstract void Dispose();
	}
}
