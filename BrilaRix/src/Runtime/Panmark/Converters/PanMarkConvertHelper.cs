/*
 * Static helpers that turn legacy label item properties (justification, rotation and unit flags,
 * fonts, colours and a rectangle) into style strings and inch-based position, size and angle on
 * content items. Callers chain them on one content item, and the order matters.
 * FillPositionAndDimensions resets Angle to 0, so any angle fill must follow it.
 * ProcessContentItemDimensionsAccordingToAngle must run last, because it reads Angle, X, Y, Width
 * and Height and rewrites the box for 90 and 270 degrees.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Legacy.Utils;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Model.General;

namespace BrilaRix.Runtime.Panmark.Converters {
    public static class PanMarkConvertHelper {
        /// <summary>
        /// Only left and right are matched; every other Justify value, the vertical ones included,
        /// falls through to centre.
        /// </summary>
        public static string ConvertTextAlign(Justify justify) {
            switch(justify) {
                case Justify.JTY_LEFT: return "left";
                case Justify.JTY_RIGHT: return "right";
                default: return "center";
            }
        }

        /// <summary>
        /// The vertical counterpart matches bottom and centre, and any other value, left and right
        /// included, becomes top.
        /// </summary>
        public static string ConvertVerticalAlign(Justify justify) {
            switch(justify) {
                case Justify.JTY_BOTTOM: return "bottom";
                case Justify.JTY_CENTER: return "middle";
                default: return "top";
            }
        }

        public static int ConvertRotateToDirection(RotateFlags rotate) {
            switch(rotate) {
                case RotateFlags.ROTATE_180: return 180;
                case RotateFlags.ROTATE_270: return 270;
                case RotateFlags.ROTATE_90: return 90;
                case RotateFlags.ROTATE_0:
                default: return 0;
            }
        }

        /// <summary>
        /// Unlike ConvertRotateToDirection, the 90 and 270 flags swap here, so the angle turns the
        /// other way round; 0 and 180 match either way.
        /// </summary>
        public static float ConvertRotateToAngle(RotateFlags rotate) {
            switch(rotate) {
                case RotateFlags.ROTATE_180: return 180f;
                case RotateFlags.ROTATE_270: return 90f;
                case RotateFlags.ROTATE_90: return 270f;
                case RotateFlags.ROTATE_0:
                default: return 0f;
            }
        }

        /// <summary>
        /// The same swap for a numeric direction: 90 gives 270 and 270 gives 90, while any other
        /// value passes through, so 45 stays 45.
        /// </summary>
        public static float ConvertRotateToAngle(int direction) {
            switch(direction) {
                case 90: return 270f;
                case 270: return 90f;
                default: return System.Convert.ToSingle(direction);
            }
        }

        public static float ConvertDimensionToInches(double dimension, Units units) {
            return ConvertDimensionToInches(System.Convert.ToSingle(dimension), units);
        }

        /// <summary>
        /// Centimetres are scaled to millimetres first, so 2.54 cm becomes 25.4 mm and then 1 inch;
        /// inches and any unrecognised unit come back unchanged.
        /// </summary>
        public static float ConvertDimensionToInches(float dimension, Units units) {
            switch(units) {
                case Units.CENTIMETERS: return ConvertMillisToInch(dimension * 10);
                case Units.MILLIMETERS: return ConvertMillisToInch(dimension);
                case Units.INCHES:
                default: return dimension;
            }
        }

        /// <summary>
        /// The factor is 1/25.4, applied in double before narrowing to float, so 25.4 mm gives
        /// about 1 inch.
        /// </summary>
        public static float ConvertMillisToInch(float value) {
            return System.Convert.ToSingle(value * 0.0393700787);
        }

        /// <summary>
        /// This expects width and height already swapped for 90 or 270 degrees, and shifts X by
        /// half their difference so the box keeps its centre. With a new width 1 and height 3 at X
        /// 0, X becomes 1.5 - 0.5 = 1. The angle is compared exactly, so 89.9 is left alone.
        /// </summary>
        public static float ConvertXAccordingToAngle(float originalX, float angle, float transformedWidth, float transformedHeight) {
            if(90f.Equals(angle) || 270f.Equals(angle)) {
                return originalX + transformedHeight / 2f - transformedWidth / 2f;
            }
            return originalX;
        }

        /// <summary>
        /// This mirrors the X shift: with the same new width 1 and height 3 at Y 0, Y becomes 0.5 -
        /// 1.5 = -1, which keeps the old centre at 0.5.
        /// </summary>
        public static float ConvertYAccordingToAngle(float originalY, float angle, float transformedWidth, float transformedHeight) {
            if(90f.Equals(angle) || 270f.Equals(angle)) {
                return originalY + transformedWidth / 2f - transformedHeight / 2f;
            }
            return originalY;
        }

        public static void FillStyleWithFontProperties(Style style, Model.General.Font font) {
            // With a blank face name the whole style is left untouched, size, weight and
            // decoration included.
            string fontName = font.FaceName;
            if(!string.IsNullOrWhiteSpace(fontName)) { //can come unset
                style.FontFamily = fontName;
                style.FontSize = System.Convert.ToSingle(font.Height);
                // Weights above 400 count as bold, so 400 stays normal while 401 or 700 become
                // bold.
                style.FontWeight = font.Weight > 400 ? "bold" : "normal";
                style.FontStyle = font.Italic > 0 ? "italic" : "normal";
                style.TextDecoration = ProcessFontDecoration(font);
            }
        }

        /// <summary>
        /// Both flags give "underline line-through", one flag gives just that word, and neither
        /// gives "none".
        /// </summary>
        private static string ProcessFontDecoration(Model.General.Font font) {
            string underlineString = font.UnderLine > 0 ? "underline" : null;
            string strikeoutString = font.StrikeOut > 0 ? "line-through" : null;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if(!string.IsNullOrEmpty(underlineString)) {
                builder.Append(underlineString);
            }
            if(!string.IsNullOrEmpty(strikeoutString)) {
                if(builder.Length > 0) {
                    builder.Append(" ");
                }
                builder.Append(strikeoutString);
            }
            if(builder.Length == 0) {
                builder.Append("none");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Rect values are divided by 10 and then treated as millimetres, so a Left of 250 becomes
        /// 25 mm, about 0.984 inches. Angle is reset to 0 here, which is why angle fills must run
        /// afterwards.
        /// </summary>
        public static void FillPositionAndDimensions(Item item, ContentItem contentItem) {
            contentItem.X = PanMarkConvertHelper.ConvertMillisToInch(item.Rect.Left / 10);
            contentItem.Y = PanMarkConvertHelper.ConvertMillisToInch(item.Rect.Top / 10);
            contentItem.Width = PanMarkConvertHelper.ConvertMillisToInch((item.Rect.Right - item.Rect.Left) / 10);
            contentItem.Height = PanMarkConvertHelper.ConvertMillisToInch((item.Rect.Bottom - item.Rect.Top) / 10);
            contentItem.Angle = 0f;
        }

        public static void FillStyleWithVerticalPosition(ContentItem contentItem, Justify justify) {
            contentItem.Style.VerticalAlign = PanMarkConvertHelper.ConvertVerticalAlign(justify);
        }

        public static void FillStyleWithTextAlign(ContentItem contentItem, Justify justify) {
            contentItem.Style.TextAlign = PanMarkConvertHelper.ConvertTextAlign(justify);
        }

        public static void FillStyleWithBackColor(uint backGroudColor, Style style) {
            // Legacy colours are stored as uint and are reinterpreted bit for bit as int, so values
            // above int.MaxValue become negative.
            style.BackgroundColor = ColorConverterUtil.ConvertLegacyColor(unchecked((int)backGroudColor));
        }
        
        public static void FillStyleWithForeGroudColor(uint foreGroundColor, Style style) {
            style.Color = ColorConverterUtil.ConvertLegacyColor(unchecked((int)foreGroundColor));
        }

        public static void FillAngleFromRotation(RotateFlags rotate, ContentItem contentItem) {
            contentItem.Angle = PanMarkConvertHelper.ConvertRotateToAngle(rotate);
        }

        /// <summary>
        /// Orientation is divided by 10 before the swap, so 900 gives direction 90 and then an
        /// angle of 270.
        /// </summary>
        public static void FillAngleFromFontOrientation(GenericItem item, ContentItem contentItem) {
            contentItem.Angle = PanMarkConvertHelper.ConvertRotateToAngle(System.Convert.ToInt32(item.Font.Orientation/10));
        }

        /// <summary>
        /// The divided orientation is stored without the 90/270 swap, so for 900 the direction is
        /// 90 while the matching angle would be 270.
        /// </summary>
        public static void FillStyleWithDirection(GenericItem item, Style style) {
            style.Direction = System.Convert.ToInt32(item.Font.Orientation/10);
        }

        public static void ProcessContentItemDimensionsAccordingToAngle(ContentItem contentItem) {
            // Angle must have a value, and at 90 or 270 so must X, Y, Width and Height, or reading
            // Value throws InvalidOperationException.
            if(contentItem.Angle.Value.Equals(90f) || contentItem.Angle.Value.Equals(270f)) {
                //switch dimensions and locations according to angle otherwise printing will put it to wrong place
                float? temp = contentItem.Height;
                contentItem.Height = contentItem.Width;
                contentItem.Width = temp;
                // A 3 by 1 box at 0,0 becomes 1 by 3 at 1,-1 and keeps its centre at 1.5,0.5.
                contentItem.X = PanMarkConvertHelper.ConvertXAccordingToAngle(contentItem.X.Value, contentItem.Angle.Value, contentItem.Width.Value, contentItem.Height.Value);
                contentItem.Y = PanMarkConvertHelper.ConvertYAccordingToAngle(contentItem.Y.Value, contentItem.Angle.Value, contentItem.Width.Value, contentItem.Height.Value);
            }
        }
    }
}
