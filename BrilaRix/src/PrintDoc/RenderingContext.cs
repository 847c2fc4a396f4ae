/*
 * Lays out rendering blocks into lines inside a viewport and draws them on a canvas.
 * AddRenderingBlock starts a new line on an end-of-line block or when the current line reaches the
 * viewport width, and GetFreeBlock reports the space left for the next block. Draw aligns the
 * lines vertically, pushes a move transform, a clip and an optional fit scale, draws every block
 * and pops back. PushDepth counts the pushes so that Pop(n) can unwind a group.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Utils;
using Size = System.Windows.Size;

namespace BrilaRix.PrintDoc
{
	public class RenderingContext : IDisposable
	{
        private static readonly ILog AnotarLogger = LogManager.GetLogger(typeof(RenderingContext));

        #region Properties
		private BrilaRix.PrintDoc.Gdi.ICanvas _canvas {get; set;}
		private Rect _viewPort { get; set;}

		protected MeasureUtil MeasureUtil { get; set; }

		// Allowed drawing depth with dupication of contexts
		protected int AllowedDrawingDepth = 20;

		protected Transform MoveTransform { get; set; }

		protected List<BlockLine> Lines { get; set; }

		public Size Resolution { get; private set; }
		public Unit MeasureUnit { get; set; }
	    public bool RenderTextAsBitmap { get; set; }

		/// <summary>
		/// Upper bound for both scale factors. Their setters clamp larger values to it, while
		/// smaller values, including ones below 1, pass unchanged.
		/// </summary>
		protected double? MaxScaleFactor = (double)3;
		double? _scaleTransformY;
		protected double? ScaleTransformY
		{
			get
			{
				return _scaleTransformY;
			}
			set
			{
				_scaleTransformY = value;
				if(MaxScaleFactor != null && _scaleTransformY != null)
				{
					if(_scaleTransformY > MaxScaleFactor)
					{
						_scaleTransformY = MaxScaleFactor;
					}
				}

			}
		}

		double? _scaleTransformX;
		protected double? ScaleTransformX
		{
			get
			{
				return _scaleTransformX;
			}
			set
			{
				_scaleTransformX = value;
				if(MaxScaleFactor != null && _scaleTransformX != null)
				{
					if(_scaleTransformX > MaxScaleFactor)
					{
						_scaleTransformX = MaxScaleFactor;
					}
				}
			}
		}

		protected RenderTargetBitmap RenderTargetBitmap { get; set; }

		protected int PushDepth { get; set; }

		//Cheat - to reduce params count. :)
		public Stack<BrilaRix.PrintDoc.HorizontalAlignment> HorizontalAlignment { get; set; }

		//Cheat  - to reduce params count. :)
		public VerticalAlignment VerticalAlignment { get; set; }

        //Cheat  - to reduce params count. :)
        public Dictionary<string, object> CustomData { get; set; }
        #endregion

        #region Init

        protected RenderingContext()
		{
			HorizontalAlignment = new Stack<BrilaRix.PrintDoc.HorizontalAlignment>();
			HorizontalAlignment.Push(BrilaRix.PrintDoc.HorizontalAlignment.Center);
			Lines = new List<BlockLine>();
			MeasureUtil = MeasureUtil.GetInstance();
		    CustomData = new Dictionary<string, object>();
		}

		public RenderingContext(Rect viewPort, BrilaRix.PrintDoc.Gdi.ICanvas drawingContext, double pointToUnitsScaleFactor, Size resolution, Unit measureUnit)
			: this()
		{
			this._viewPort = viewPort;
			_canvas = drawingContext;
			_pointToUnitsScaleFactor = pointToUnitsScaleFactor;
			Resolution = resolution;
			MeasureUnit = measureUnit;
			MoveTransform = new TranslateTransform(viewPort.X, viewPort.Y);
		}

        #endregion

        #region Public API
        /// <summary>
        /// Resetting PushDepth ties the depth count to the new canvas.
        /// </summary>
        public virtual ICanvas Canvas { get { return _canvas; } set { _canvas = value; PushDepth = 0; } }
		public virtual void FitVerticaly()
        {
            var totalHeight = GetLinesHeight(true);
            // Example: a viewport height of 30 and 60 of content give 0.5. With no content the
            // division yields infinity, which the setter clamps to 3.
            ScaleTransformY = ViewPort.Height / totalHeight;
        }
		public virtual void FitHorizontaly()
        {
            var maxWidth = Lines.Max(line => line.GetWidth());
            ScaleTransformX = ViewPort.Width / maxWidth;
        }
		public virtual void Fit()
		{
			FitHorizontaly();
			FitVerticaly();
		}

		public virtual Rect ViewPort
		{
			get { return _viewPort; }
			set
			{ 
				// The viewport is stored at the origin and its position moves into MoveTransform;
				// existing lines are dropped.
				this._viewPort = new Rect(0,0, value.Width, value.Height);
				Lines.Clear();
				MoveTransform = new TranslateTransform(value.X, value.Y);
			}
		}

		public virtual void AddRenderingBlock(RenderingBlock block)
		{
			var lastLine = this.LastLine;
			var height = block.Bounds.Height;
			// An end-of-line block is not stored; its height becomes the height of the next line.
			if(block is Font.EndOfLineBlock)
			{
				EndOfLine(lastLine, height, false);
				return;
			}
			// The line height is the tallest block so far, or the first block's height on an empty
			// line.
			if(lastLine.Blocks.IsEmpty() || lastLine.Height < height)
			{
				lastLine.Height = height;
			}
			lastLine.Blocks.Add(block);
			// Wrapping happens after the block is added, so the block that reaches the width stays
			// on this line. The new line gets height 0 and BrokenPart set.
			if(lastLine.GetWidth() >= _viewPort.Width)
			{
				EndOfLine(lastLine, 0, true);
			}
		}

		protected virtual void EndOfLine(BlockLine lastLine, double newLineHeight, bool brokeLine)
		{
			// A line end right after a wrap reuses the empty wrapped line instead of adding a
			// blank one.
			if(IsPartOfBrokenLine(lastLine) && lastLine.Blocks.IsEmpty())
			{
				lastLine.Height = newLineHeight;
				lastLine.BrokenPart = false;
				return;
			}
			lastLine.HorizontalAlignment = this.HorizontalAlignment.Peek();
			lastLine.Align(ViewPort.Width);
			this.Lines.Add(CreateBlockLine(newLineHeight, brokeLine));
		}

		protected virtual bool IsPartOfBrokenLine(BlockLine lastLine)
		{
			return lastLine.BrokenPart;
		}

		protected virtual BlockLine CreateBlockLine(double height, bool brokeLine)
		{
			// The new line starts below all existing lines, because GetLinesHeight runs before the
			// line is added.
			return new BlockLine{Height = height, LeftTop = new Point(ViewPort.X, GetLinesHeight()), BrokenPart = brokeLine };
		}

		protected virtual BlockLine LastLine
		{
			get
			{
				if(Lines.Count == 0)
				{
					var block = CreateBlockLine(0, false);
					this.Lines.Add(block);
				}
				return Lines[Lines.Count - 1];
			}
		}

		protected virtual void AlignVertically()
		{
			if(this.VerticalAlignment == VerticalAlignment.Top)
			{
				return;
			}
			var totalHeight = GetLinesHeight(true);
			var viewPortHeight = ViewPort.Height;
			// Content taller than the viewport is treated as filling it, so the top offset never
			// goes negative.
			if(totalHeight > viewPortHeight)
			{
				totalHeight = viewPortHeight;
			}
			double top;
			if(this.VerticalAlignment == VerticalAlignment.Middle)
			{
				top = (viewPortHeight - totalHeight)/2.0;
			}
			else
			{
				top = (viewPortHeight - totalHeight);
			}
			// Lines are restacked from the computed top. Each line's blocks get new Y values, and
			// their X restarts from LeftTop.X plus the first block's current X.
			foreach (var line in Lines)
			{
				line.LeftTop = new Point(line.LeftTop.X, top);
				double offset = 0;
				if(line.Blocks.Count > 0)
				{
					offset = line.Blocks[0].Bounds.X;
				}
				line.TranslateBlocksHorizontally(offset);
				top += line.Height;
			}
		}

		protected virtual double GetLinesHeight( bool trimLastEmptyLines = false)
		{
			// When trimLastEmptyLines is true, any line whose width is 0 adds nothing to the sum.
			return Lines.Sum(line => trimLastEmptyLines && line.GetWidth() == 0 ? 0 : line.Height);
		}

		public virtual Rect? GetFreeBlock()
		{
			var line = this.LastLine;
			var x = line.GetWidth();
			var y = GetLinesHeight();
			// The viewport is full when the lines already reach its height and the last line has
			// content.
			if(y >= _viewPort.Height && !line.Blocks.IsEmpty())
			{
				return null;
			}
			var lineHeight = line.Height;
			// For an empty last line, the free area starts at that line's top and runs to the
			// viewport bottom. Example: a 100x50 viewport with one filled line of height 10 and an
			// empty line after it gives (0, 10, 100, 40).
			if(line.Blocks.IsEmpty())
			{

				y = y - lineHeight;
				lineHeight = 0;
			}
			// A line with content offers only its own height. Example: 30 of 100 used on a first
			// line of height 10 gives (30, 0, 70, 10).
			var height = lineHeight > 1.0E-7 ? lineHeight : _viewPort.Height - y;

			if(height < 0)
			{
				return null;
			}

			var res = new Rect(x, y - lineHeight, _viewPort.Width - x, height);
			string logmessage = "GetFreeBlock: {0}";

			AnotarLogger.DebugFormat("Method: 'Nullable<Rect> GetFreeBlock()'. Line: ~318. " + logmessage, res);
			return res;
		}

		public virtual void Draw()
		{
			if(AllowedDrawingDepth < DuplicationInstance)
			{
				Trace.WriteLine("RenderingContext.Draw: Maximum drawing depth has been reached. !!!!!!!");
				return;
			}
			AlignVertically();
			var vpRect = new Rect(new Point(0, 0), _viewPort.Size);

			// The clip and the scale apply inside the moved coordinates. From depth 0 the three
			// pushes return 1, 2 and 3, and Pop(1) unwinds them back to 0.
			var transform1 = Push(MoveTransform);
			Push(new RectangleGeometry(vpRect));
			var scaleTransformation = GetScaleTransformation();
			if(scaleTransformation != null)
			{
				Push(scaleTransformation);
			}
			
			Lines.ForEach(line => { line.Blocks.ForEach(block => block.Draw()); });

			Pop(transform1);
		}

		double _pointToUnitsScaleFactor;

		public virtual RenderTargetBitmap GetCompatibleBitmap()
	    {
		    if(RenderTargetBitmap != null)
		    {
				return RenderTargetBitmap;
		    }
		    // The pixel size is the result of MeasureUtil.GetMeasureInInches times the resolution,
		    // rounded; 2 at 300 gives 600. The bitmap is built once and reused.
		    var bounds = new Size
		                     {
                                Width = MeasureUtil.GetMeasureInInches(this._viewPort.Width, MeasureUnit) * Resolution.Width,
                                Height = MeasureUtil.GetMeasureInInches( this._viewPort.Height, MeasureUnit) * Resolution.Height
                            };

			RenderTargetBitmap = new RenderTargetBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height),
									Resolution.Width, Resolution.Height, PixelFormats.Default);
			return RenderTargetBitmap;
    }

		protected virtual Transform GetScaleTransformation()
		{
			// The combined transform shifts the first line's top to 0, scales, then moves down by
			// half the unused height. Example: a viewport of 100, content of 50 and a scale of 1.5
			// give 75 scaled and a 12.5 shift.
			if(ScaleTransformY != null || ScaleTransformX != null)
			{
				TranslateTransform middleTransform =null;

				var height = GetLinesHeight(true);
				var scaledHeight = height * (ScaleTransformY ?? 1);
				var diff = (ViewPort.Height - scaledHeight)/2;

				var transform2 = new ScaleTransform(ScaleTransformX ?? 1, ScaleTransformY ?? 1);

				
				if(Lines.Count > 0)
				{
					var firstBlock = Lines[0].LeftTop;
					middleTransform = new TranslateTransform(0, - firstBlock.Y);
				}
				if(middleTransform != null)
				{
					var newMatrix = middleTransform.Value * transform2.Value * new TranslateTransform(0, diff).Value;
					return new MatrixTransform(newMatrix);
				}
				return transform2;
			}
			return null;
		}
		private bool IsScaled()
		{
			return ScaleTransformY != null || ScaleTransformX != null;
		}

		public virtual void Dispose()
		{
			Lines.ForEach(line => { line.Blocks.ForEach(block => block.Dispose()); });
			// Pop(1) unwinds every push this context counted, down to depth 0.
			Pop(1);
		}

		public virtual double PointToUnitsScaleFactor
		{
			get
			{
				return _pointToUnitsScaleFactor;
			}
		}

		#region Draw primitives abstraction
		public virtual int CurrentPos()
		{
			// Returns the depth the next push will return, so Pop(CurrentPos()) later unwinds back
			// to the present level.
			return PushDepth + 1;
		}

		public virtual int PushOpacity(double value, BrilaRix.Model.Size blockSize)
		{
			_canvas.PushOpacity(value, blockSize);
			PushDepth++;
			return PushDepth;
		}
		public virtual int Push(Transform transform)
		{
			_canvas.PushTransform(transform);
			PushDepth++;
			return PushDepth;
		}

		public virtual int Push(Geometry geometry)
		{
			_canvas.PushClip(geometry);
			PushDepth++;
			return PushDepth;
		}

		public virtual void Pop(int toPos)
		{
			// Pops while the depth is at least toPos, so the push that returned toPos is undone
			// too.
			while(PushDepth >= toPos)
			{
				Pop();
			}
		}

		public virtual void Pop()
		{
			PushDepth--;
			_canvas.Pop();
		}

		#endregion
		public virtual RenderingContext DuplicateWithNewViewport(Rect newViewPort)
		{
		    // The copy shares the canvas, the measure settings and the same CustomData dictionary.
		    // It starts with no lines, no scale, a fresh alignment stack and PushDepth 0.
		    // DuplicationInstance counts nesting, and Draw skips contexts nested deeper than
		    // AllowedDrawingDepth.
		    return new RenderingContext(newViewPort, Canvas, _pointToUnitsScaleFactor, Resolution, MeasureUnit)
			{
			    DuplicationInstance = this.DuplicationInstance + 1,
                CustomData = CustomData
            };
		}

		protected int DuplicationInstance = 0;
		#endregion
	}
}
