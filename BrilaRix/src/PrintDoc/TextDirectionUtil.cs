/*
 * Rotates a label's drawing by 90, 180 or 270 degrees about its top-left corner, then shifts it so
 * the rotated content lands back in the original area. For quarter turns the returned bounds and
 * the context's viewport swap width and height. The combined transform is pushed onto the
 * rendering context. Any other non-zero direction throws.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace BrilaRix.PrintDoc {
  public class TextDirectionUtil {
    protected static TextDirectionUtil Instance = new TextDirectionUtil();
    protected TextDirectionUtil() { }

    public static TextDirectionUtil GetInstance() {
      return Instance;
    }

    public Rect HandleDirection(RenderingContext renderingContext, Rect labelBounds, int? direction) {
      Rect resultBounds = labelBounds;
      if(!direction.HasValue || direction == 0) {
        return resultBounds; //No Rotation, No Need to change
      }
      //90 degree and 270 should be excchanged
      direction = direction.Value;
      // RotateTransform angles turn clockwise on the y-down canvas, so 90 and 270 are swapped
      // here.
      if(direction == 90) {
        direction = 270;
      } else if(direction == 270) {
        direction = 90;
      }

      Point rotateCenter = labelBounds.TopLeft;
      //translate to move the content.
      Matrix renderMatrix = new RotateTransform((double)direction, rotateCenter.X, rotateCenter.Y).Value;
      switch(direction) {
        case 90:
          resultBounds.Width = labelBounds.Height;
          resultBounds.Height = labelBounds.Width;
          // The translation applies after the rotation. For 180 with width 50 and height 20, the
          // corner (50,20) rotates to (-50,-20) and shifts back to (0,0).
          renderMatrix *= new Matrix(1, 0, 0, 1, labelBounds.Width, 0);
          break;
        case 180:
          renderMatrix *= new Matrix(1, 0, 0, 1, labelBounds.Width, labelBounds.Height);
          break;
        case 270:
          resultBounds.Width = labelBounds.Height;
          resultBounds.Height = labelBounds.Width;
          renderMatrix *= new Matrix(1, 0, 0, 1, 0, labelBounds.Height);
          break;
        default:
          throw new InvalidOperationException("Unsupported direction");
      }

      Rect refreshedViewPort = renderingContext.ViewPort;
      refreshedViewPort.Width = resultBounds.Width;
      refreshedViewPort.Height = resultBounds.Height;
      renderingContext.ViewPort = refreshedViewPort;

      renderingContext.Push(new MatrixTransform(renderMatrix));
      return resultBounds;
    }

  }
}
