/*
 * Declares named integer constants for label printer driver settings: cut and peel modes, print
 * quality toggles, color and ink options, media position detection, media saving, open modes,
 * overwrite and string identifiers. There is no logic or state here, only fixed numbers, so
 * anything that stores or exchanges these values depends on the exact numbers, and renumbering a
 * member changes its meaning.
 */
namespace com.epson.label.driver
{
   /// <summary>
   /// Each member is a distinct power of two on its own bit: cut-on modes use 1 to 8, cut-off modes
   /// 256 to 1024 and peel modes 4096 to 16384. Without a Flags attribute, an OR of members has no
   /// named value.
   /// </summary>
   public enum AutocutID
   {
      EPDM_AUTOCUT_ON_AFTER_EVERY_PAGE                = 1,
      EPDM_AUTOCUT_ON_ONLY_AFTER_LAST_PAGE            = 2,
      EPDM_AUTOCUT_ON_AFTER_SPECIFIED_NUMBER_OF_PAGES = 4,
      EPDM_AUTOCUT_ON_LASTPAGE_OF_COLLATEPAGE         = 8,
      EPDM_AUTOCUT_OFF_FEED_TO_PEEL_OFF_POSITION      = 256,
      EPDM_AUTOCUT_OFF_FEED_TO_CUT_POSITION           = 512,
      EPDM_AUTOCUT_OFF_STOP_AT_THE_PRINT_END_POSITION = 1024,
      EPDM_PEEL_REWIND      = 4096, 
      EPDM_PEEL_MANUAL_APPLY = 8192, 
      EPDM_PEEL_AUTO_APPLY   = 16384,
   };

   public enum AutocutNum
   {
      /// <summary>
      /// The single member sits at the minimum 16-bit signed value; any other count stored in this
      /// type has no name.
      /// </summary>
      EPDM_AUTOCUTNUMBER_DEFAULT = -32768,
   };

   public enum BandingReduction
   {
      EPDM_BANDINGREDUCTION_DISABLE = 0,
      EPDM_BANDINGREDUCTION_ENABLE  = 1,
      /// <summary>
      /// This toggle, like the others here, defaults to 65535 rather than 0 or 1, so code testing
      /// for "disabled" must compare with 0 and not treat every non-1 value as off.
      /// </summary>
      EPDM_BANDINGREDUCTION_DEFAULT = 65535,
   };

   public enum BiDiPrinting
   {
      EPDM_BIDIPRINTING_DISABLE = 0,
      EPDM_BIDIPRINTING_ENABLE  = 1,
      EPDM_BIDIPRINTING_DEFAULT = 65535,
   };

   public enum BlackRatio
   {
      /// <summary>
      /// Here the default is 0, unlike the 65535 defaults of the toggle enums.
      /// </summary>
      EPDM_INKPROFILE_BLACK_LEVEL_DEFAULT = 0,
   };

   public enum BlackRatioEnable
   {
      EPDM_BLACKRATIOENABLE_DISABLE = 0,
      EPDM_BLACKRATIOENABLE_ENABLE  = 1,
      EPDM_BLACKRATIOENABLE_DEFAULT = 65535,
   };

   public enum ColorManagement
   {
      EPDM_COLORMANAGEMENT_DISABLE = 0,
      EPDM_COLORMANAGEMENT_ENABLE  = 1,
      EPDM_COLORMANAGEMENT_DEFAULT = 65535,
   };

   public enum ColorMode
   {
      EPDM_COLOR_MODE_NATURAL   = 0,
      EPDM_COLOR_MODE_EPSONCOLOR = 1,
      EPDM_COLOR_MODE_DEFAULT   = 65535,
   };

   public enum CommandLevel
   {
      EPDM_LEVEL_1 = 1,
      EPDM_LEVEL_2 = 2,
      EPDM_LEVEL_3 = 3,
      EPDM_LEVEL_4 = 4,
   };

   public enum Gamma
   {
      EPDM_GAMMA_18   = 18,
      EPDM_GAMMA_22   = 22,
      /// <summary>
      /// The default, -1, is a value neither listed gamma takes.
      /// </summary>
      EPDM_GAMMA_DEFAULT = -1,
   };

   public enum InkProfile
   {
      EPDM_INKPROFILE_LEVEL_DEFAULT = 0,
   };

   public enum InkProfileAndBrightness
   {
      EPDM_INKPROFILEANDBRIGHTNESS_DISABLE = 0,
      EPDM_INKPROFILEANDBRIGHTNESS_ENABLE  = 1,
      EPDM_INKPROFILEANDBRIGHTNESS_DEFAULT = 65535,
   };

   public enum InkProfileEnable
   {
      EPDM_INKPROFILEENABLE_DISABLE = 0,
      EPDM_INKPROFILEENABLE_ENABLE  = 1,
      EPDM_INKPROFILEENABLE_DEFAULT = 65535,
   };
   public enum MediaPosionID
   {
      EPDM_MEDIAPOSITION_NO_DETECTION = 0,
      EPDM_MEDIAPOSITION_BLACKMARKS_ON_DIECUT_LABELS        = 1, //BLACKMARKS_ON_DIECUT_LABELS
      EPDM_MEDIAPOSITION_BLACKMARKS_ON_CONTINUOUS_MEDIA     = 2, //BLACKMARKS_ON_CONTINUOUS_MEDIA
      EPDM_MEDIAPOSITION_MARGINS_BETWEEN_LABELS             = 3, //MARGINS_BETWEEN_LABELS
      EPDM_MEDIAPOSITION_BLACKMARKS                         = 4, //BLACKMARKS
   }
   public enum MediaSavingID
   {
      EPDM_MEDIASAVING_DISABLE = 0,
      EPDM_MEDIASAVING_LOWERMARGIN = 1,
      EPDM_MEDIASAVING_LOWERUPPERMARGIN = 2,
   }

   public enum OpenType
   {
      EPDM_OPENTYPE_CUR = 0,
      EPDM_OPENTYPE_ORG = 1,
      EPDM_OPENTYPE_IN  = 2
   };

   public enum OverWriteID
   {
      EPDM_OVERWRITE_OFF = 0,
      EPDM_OVERWRITE_ON = 1,
   }

   /// <summary>
   /// Numbers are not contiguous (3, then 15 to 19), so visiting members by looping over a numeric
   /// range would hit unnamed values.
   /// </summary>
   public enum StringID
   {
      EPDM_STRING_MEDIA = 3,
      EPDM_STRING_FAVORITE = 15,
      EPDM_STRING_MEDIALAYOUT = 16,
      EPDM_STRING_MEDIATYPE = 17,
      EPDM_STRING_AUTOCUT = 18,
      EPDM_STRING_MEDIAPOSITION = 19,
   }
}
