/*
 * Enumerations whose explicit numbers match codes read from LMD object records. The object readers
 * cast raw or bit-masked bytes straight to these types, so the numbers, not the names, must stay
 * fixed.
 */
namespace BrilaRix.LMD.Objects
{
    /// <summary>
    /// Values 8, 10 and 11 are not defined, so a cast from one of those codes yields an unnamed
    /// value.
    /// </summary>
    public enum LMDType
    {
        GROUP = 0,
        LINE = 1,
        TEXT = 2,
        BOX = 3,
        CIRCLE = 4,
        IMAGE = 5,
        OLE = 6,
        SEQUENTIALNUMBER = 7,
        BARCODE = 9,
        CIRCULARTEXT = 12,
        GRID = 13
    }
}

namespace BrilaRix.LMD
{
    public enum EShape
    {
        RECTANGLE = 0,
        CIRCLE = 1,
        ROUNDEDCORNERS = 2,
        ANYOPTIONAL = 3
    }
    public enum EBarcodeType
    {
        JAN8 = 0,
        JAN13 = 1,
        ITF = 2,
        NW7 = 3,
        CODE39 = 4,
        CODE128 = 5,
        UPC_A = 6,
        UPC_E = 7,
        UCC_EAN128 = 8,
        JAPANESE = 9
    }
    public enum EFillPattern
    {
        SOLID = 0,
        NONE = 1,
        VERTICAL = 2,
        HORIZONTAL = 3,
        DIAGTOPDOWN = 4,
        DIAGBOTTOMUP = 5,
        SQUARE = 6,
        CROSSHATCH = 7
    }
    public enum EGradientPattern
    {
        HORIZONTAL = 0,
        VERTICAL = 1,
        DIAGTOPDOWN = 2,
        DIAGBOTTOMUP = 3,
        SQUARE = 4,
        CIRCULAR = 5
    }
    /// <summary>
    /// Member names become output text: the line conversion writes LinePattern.ToString() into the
    /// stroke style, so DASHED becomes "DASHED", and renaming a member changes that output.
    /// </summary>
    public enum ELinePattern
    {
        SOLID = 0,
        DASHED = 1,
        DOTTED = 2,
        DASHDOT = 3,
        DASHTWODOTS = 4,
        NONE = 5
    }
    public enum EAlignment
    {
        LEFT = 0,
        CENTER = 1,
        RIGHT = 2,
        BLOCK = 3
    }
    /// <summary>
    /// Quarter-turn steps. The text and sequential conversions add one for vertical text and wrap
    /// any result above R270 back to R0.
    /// </summary>
    public enum ERotationAngle
    {
        R0 = 0,
        R90 = 1,
        R180 = 2,
        R270 = 3,
    }
    public enum EArrow
    {
        NONE = 0,
        STARTINGPOINT = 1,
        ENDINGPOINT = 2,
        BOTH = 3
    }
    public enum ECheckDigittype
    {
        NONE = 0,
        MOD10 = 1,
        MOD16 = 2,
        MOD43 = 3,
        MOD103 = 4
    }
    public enum EBarCodePosition
    {
        OVER = 0,
        UNDER = 1,
        UNDERMIDDLE = 2
    }


}
