/*
 * Turns integers read from an MfcArchive into the model's enum values. Each method makes one int
 * Read on the archive and maps it through a switch, so a caller reading a record must call these
 * methods in the order the values were stored. Unlisted values never throw: each method falls back
 * to a fixed member, often the same one a listed value also produces, so a bad value is not
 * detectable afterwards.
 */
using BrilaRix.Runtime.Panmark.Model.General;
using BrilaRix.Runtime.Panmark.Archive;

namespace BrilaRix.Runtime.Panmark.Utils
{
	public class PanMarkEnumConverter
	{
		/// <summary>
		/// 0 gives WMRK_TEXT; 1 and every other value give WMRK_SERIES.
		/// </summary>
		public static WireMarkerTypes ReadWireMarkerType(MfcArchive archive) {
			int wireMarkerInt;
			archive.Read(out wireMarkerInt);
			switch (wireMarkerInt) {
				case 0:
					return WireMarkerTypes.WMRK_TEXT;
				case 1:
					return WireMarkerTypes.WMRK_SERIES;
				default:
					return WireMarkerTypes.WMRK_SERIES;
			}
		}
		
		/// <summary>
		/// 1 gives CT_DIE; 0 and every other value give CT_BUTT.
		/// </summary>
		public static CutType ReadCutType(MfcArchive archive) {
			int cutTypeInt;
			archive.Read(out cutTypeInt);
			switch (cutTypeInt) {
				case 0:
					return CutType.CT_BUTT;
				case 1:
					return CutType.CT_DIE;
				default:
					return CutType.CT_BUTT;
			}
		}
		
		/// <summary>
		/// Only 1 gives PR_YES; any other value, including negatives, gives PR_NO.
		/// </summary>
		public static ProtectType ReadProtectType(MfcArchive archive) {
			int protectTypeInt;
			archive.Read(out protectTypeInt);
			switch (protectTypeInt) {
				case 0:
					return ProtectType.PR_NO;
				case 1:
					return ProtectType.PR_YES;
				default:
					return ProtectType.PR_NO;
			}
		}
		
		/// <summary>
		/// Values 0 to 4 each map to their own member; anything else, such as 7, falls back to
		/// PT_LASER, the same result as 1.
		/// </summary>
		public static PrintType ReadPrintType(MfcArchive archive) {
			int printTypeInt;
			archive.Read(out printTypeInt);
			switch (printTypeInt) {
				case 0:
					return PrintType.PT_DOTMATRIX;
				case 1:
					return PrintType.PT_LASER;
				case 2:
					return PrintType.PT_THERMAL;
				case 3:
					return PrintType.PT_PTR1;
				case 4:
					return PrintType.PT_PTR2;
				default:
					return PrintType.PT_LASER;
			}
		}
		
		/// <summary>
		/// 0, 1 and 2 select the unit; any other value falls back to INCHES, identical to 0.
		/// </summary>
		public static Units ReadUnits(MfcArchive archive) {
			int unitsInt;
			archive.Read(out unitsInt);
			switch (unitsInt) {
				case 0:
					return Units.INCHES;
				case 1:
					return Units.MILLIMETERS;
				case 2:
					return Units.CENTIMETERS;
				default:
					return Units.INCHES;
			}
		}
		
		/// <summary>
		/// The stored int is matched against 2, 8, 10, 16 and 26; a value such as 3 gives
		/// BASE_ALPHANUMERIC, the same as 26.
		/// </summary>
		public static BaseFlags ReadBaseFlag(MfcArchive archive) {
			int baseFlagInt;
			archive.Read(out baseFlagInt);
			switch (baseFlagInt) {
				case 2:
					return BaseFlags.BASE_BINARY;
				case 8:
					return BaseFlags.BASE_OCTAL;
				case 10:
					return BaseFlags.BASE_DECIMAL;
				case 16:
					return BaseFlags.BASE_HEXADECIMAL;
				case 26:
					return BaseFlags.BASE_ALPHANUMERIC;
				default:
					return BaseFlags.BASE_ALPHANUMERIC;
			}
		}
		
		/// <summary>
		/// Only -1 gives DIRECTION_DESCENDING; 1, 0 and every other value reach the return after
		/// the switch and give DIRECTION_ASCENDING.
		/// </summary>
		public static DirectionFlags ReadDirectionFlag(MfcArchive archive) {
			int directionFlagInt;
			archive.Read(out directionFlagInt);
			switch (directionFlagInt) {
				case -1:
					return DirectionFlags.DIRECTION_DESCENDING;
				case 1:
					return DirectionFlags.DIRECTION_ASCENDING;
			}
			return DirectionFlags.DIRECTION_ASCENDING;
		}
		
		/// <summary>
		/// 0 gives CASE_UPPER; 1 and every other value give CASE_LOWER.
		/// </summary>
		public static CaseFlags ReadCaseFlag(MfcArchive archive) {
			int caseFlagInt;
			archive.Read(out caseFlagInt);
			switch (caseFlagInt) {
				case 0:
					return CaseFlags.CASE_UPPER;
				case 1:
					return CaseFlags.CASE_LOWER;
				default:
					return CaseFlags.CASE_LOWER;
			}
		}
		
		/// <summary>
		/// 0 to 4 map in order; out-of-range values give JTY_CENTER, the same as 1.
		/// </summary>
		public static Justify ReadJustify(MfcArchive archive) {
			int justifyInt;
			archive.Read(out justifyInt);
			switch (justifyInt) {
				case 0:
					return Justify.JTY_LEFT;
				case 1:
					return Justify.JTY_CENTER;
				case 2:
					return Justify.JTY_RIGHT;
				case 3:
					return Justify.JTY_TOP;
				case 4:
					return Justify.JTY_BOTTOM;
				default:
					return Justify.JTY_CENTER;
			}
		}
		
		/// <summary>
		/// The cases are single bits plus 12, which is 4 + 8; any other combination, for example 6
		/// (2 + 4), is not decomposed and returns A_DYNAMIC, the same as 64.
		/// </summary>
		public static Alignment ReadAlign(MfcArchive archive) {
			int alignmentInt;
			archive.Read(out alignmentInt);
			switch (alignmentInt) {
				case 0:
					return Alignment.A_NONE;
				case 1:
					return Alignment.A_TOP;
				case 2:
					return Alignment.A_LEFT;
				case 4:
					return Alignment.A_HCENTER;
				case 8:
					return Alignment.A_VCENTER;
				case 12:
					return Alignment.A_BOTH;
				case 16:
					return Alignment.A_BOTTOM;
				case 32:
					return Alignment.A_RIGHT;
				case 64:
					return Alignment.A_DYNAMIC;
				default:
					return Alignment.A_DYNAMIC;
			}
		}
		
		/// <summary>
		/// There is no case for 0: 0, 3 and every unlisted value give S_BOTH.
		/// </summary>
		public static Sizing ReadSizing(MfcArchive archive) {
			int sizingInt;
			archive.Read(out sizingInt);
			switch (sizingInt) {
				case 1:
					return Sizing.S_WIDTH;
				case 2:
					return Sizing.S_HEIGHT;
				case 3:
					return Sizing.S_BOTH;
				default:
					return Sizing.S_BOTH;
			}
		}
		
		/// <summary>
		/// The int is an angle in degrees; only 0, 90, 180 and 270 are recognised, so 45 or 360
		/// falls back to ROTATE_0.
		/// </summary>
		public static RotateFlags ReadRotate(MfcArchive archive) {
			int rotateFlagsInt;
			archive.Read(out rotateFlagsInt);
			switch (rotateFlagsInt) {
				case 0:
					return RotateFlags.ROTATE_0;
				case 90:
					return RotateFlags.ROTATE_90;
				case 180:
					return RotateFlags.ROTATE_180;
				case 270:
					return RotateFlags.ROTATE_270;
				default:
					return RotateFlags.ROTATE_0;
			}
		}
		
		/// <summary>
		/// 0 to 3 map in order; any other value gives FLIP_NONE.
		/// </summary>
		public static FlipFlags ReadFlip(MfcArchive archive) {
			int flipFlagInt;
			archive.Read(out flipFlagInt);
			switch (flipFlagInt) {
				case 0:
					return FlipFlags.FLIP_NONE;
				case 1:
					return FlipFlags.FLIP_VERTICAL;
				case 2:
					return FlipFlags.FLIP_HORIZONTAL;
				case 3:
					return FlipFlags.FLIP_BOTH;
				default:
					return FlipFlags.FLIP_NONE;
			}
		}
		
		/// <summary>
		/// Only 1 gives INVERSE_ON; all other values give INVERSE_OFF.
		/// </summary>
		public static InverseFlags ReadInverse(MfcArchive archive) {
			int inverseFlagInt;
			archive.Read(out inverseFlagInt);
			switch (inverseFlagInt) {
				case 0:
					return InverseFlags.INVERSE_OFF;
				case 1:
					return InverseFlags.INVERSE_ON;
				default:
					return InverseFlags.INVERSE_OFF;
			}
		}
		
		/// <summary>
		/// Only 0 gives NON_UNIFORM; 1 and every other value give UNIFORM.
		/// </summary>
		public static ScaleFlags ReadScale(MfcArchive archive) {
			int scaleInt;
			archive.Read(out scaleInt);
			switch (scaleInt) {
				case 0:
					return ScaleFlags.NON_UNIFORM;
				case 1:
					return ScaleFlags.UNIFORM;
				default:
					return ScaleFlags.UNIFORM;
			}
		}
	}  

}
