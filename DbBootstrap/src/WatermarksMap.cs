/*
 * Builds a fixed, ordered table that pairs code strings with .jpg file names, filled in full as
 * soon as an instance is constructed. Each element is one key/value pair; many different codes
 * point to the same image, and some pairs appear twice. The class adds no lookup logic of its own.
 * Callers construct it and then read or search it through the ordinary List API, and each new
 * instance holds its own fresh set of entries.
 */
using System.Collections.Generic;

namespace DbBootstrap
{
  /// <summary>
  /// Because this is a List of pairs and not a Dictionary, insertion order is kept and repeated
  /// keys are allowed. For example, "C400X400A11" is stored twice. Finding a key means a linear
  /// scan, and which match a caller gets depends on how it searches, such as First or a loop.
  /// Calling ToDictionary on this list would throw ArgumentException at the first repeated key. The
  /// list stays mutable after construction, so callers can add or remove entries.
  /// </summary>
  public class WatermarksMap : List<KeyValuePair<string, string>>
  {
    /// <summary>
    /// The 356 passed to the base constructor is only the starting capacity of the backing array.
    /// Count still reports just the pairs actually added below. If more pairs are added than the
    /// capacity holds, the List grows on its own, so changing this number affects allocation but
    /// never the contents.
    /// </summary>
    public WatermarksMap() : base(356) 
    {
      // AddRange copies the array's pairs in the order written, and that becomes the list order
      // any scan will follow; the blank lines between groups do nothing at runtime. Keys that
      // differ in one position often share an image. For example, "C120X150A0T-22",
      // "C120X150A8T-22", "C120X150APT-22", "C120X150AST-22" and "C120X150AWT-22" all map to
      // "C120X150A_T-22.jpg". Keys containing '*', such as "S050X125V*C", are stored as literal
      // text, since nothing here treats them as patterns. File names are kept in the exact letter
      // case written: "s050x150vac.jpg" is lowercase while "S075X075VAC.jpg" is uppercase, and
      // nothing here normalizes either one.
      AddRange(new[] {
        new KeyValuePair<string, string>("C120X150A0T-22", "C120X150A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X150A8T-22", "C120X150A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X150APT-22", "C120X150A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X150AST-22", "C120X150A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X150AWT-22", "C120X150A_T-22.jpg"),

        new KeyValuePair<string, string>("C120X190A0T-22", "C120X190A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X190A8T-22", "C120X190A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X190APT-22", "C120X190A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X190AST-22", "C120X190A_T-22.jpg"),
        new KeyValuePair<string, string>("C120X190AWT-22", "C120X190A_T-22.jpg"),

        new KeyValuePair<string, string>("C150X030Y1T", "C150X030Y1T.jpg"),
        new KeyValuePair<string, string>("C180X130APT-30H", "C180X130APT-30H.jpg"),

        new KeyValuePair<string, string>("C180X180A0T-30", "C180X180A_T-30.jpg"),
        new KeyValuePair<string, string>("C180X180A8T-30", "C180X180A_T-30.jpg"),
        new KeyValuePair<string, string>("C180X180APT-30", "C180X180A_T-30.jpg"),
        new KeyValuePair<string, string>("C180X180AST-30", "C180X180A_T-30.jpg"),
        new KeyValuePair<string, string>("C180X180AWT-30", "C180X180A_T-30.jpg"),

        new KeyValuePair<string, string>("C195X040Y1T", "C195X040Y1T.jpg"),

        new KeyValuePair<string, string>("C200X400A51", "C200X400A51-Faded.jpg"),
        new KeyValuePair<string, string>("C200X400A51", "C200X400A51-Faded.jpg"),
        new KeyValuePair<string, string>("C200X400YZ1", "C200X400A51-Faded.jpg"),
        new KeyValuePair<string, string>("C200X400YZ1", "C200X400A51-Faded.jpg"),

        new KeyValuePair<string, string>("C240X200APT-30H", "C240X200APT-30H.jpg"),

        new KeyValuePair<string, string>("C240X240A0T-30", "C240X240A_T-30.jpg"),
        new KeyValuePair<string, string>("C240X240A8T-30", "C240X240A_T-30.jpg"),
        new KeyValuePair<string, string>("C240X240APT-30", "C240X240A_T-30.jpg"),
        new KeyValuePair<string, string>("C240X240AST-30", "C240X240A_T-30.jpg"),
        new KeyValuePair<string, string>("C240X240AWT-30", "C240X240A_T-30.jpg"),

        new KeyValuePair<string, string>("C261X035Y1T", "C261X035Y1T.jpg"),
        new KeyValuePair<string, string>("C288X040Y1T", "C288X040Y1T.jpg"),
        new KeyValuePair<string, string>("C390X030Y1T", "C390X030Y1T.jpg"),
        new KeyValuePair<string, string>("C400X200SP1-AD", "C400X200SP1-AD-Faded.jpg"),
        new KeyValuePair<string, string>("C400X200SP1-AD", "C400X200SP1-AD-Faded.jpg"),

        new KeyValuePair<string, string>("C400X400A11", "C400X400A11.jpg"),
        new KeyValuePair<string, string>("C400X400A11", "C400X400A11.jpg"),
        new KeyValuePair<string, string>("C400X400A21", "C400X400A11.jpg"),
        new KeyValuePair<string, string>("C400X400A21", "C400X400A11.jpg"),
        new KeyValuePair<string, string>("C400X400A31", "C400X400A11.jpg"),
        new KeyValuePair<string, string>("C400X400A31", "C400X400A11.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-ASM", "C400X400SP1-ASM.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-ASM", "C400X400SP1-ASM.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-DD", "C400X400SP1-DD.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-DD", "C400X400SP1-DD.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-DSM", "C400X400SP1-DD.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-DSM", "C400X400SP1-DD.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-PS", "C400X400SP1-PS.jpg"),
        new KeyValuePair<string, string>("C400X400SP1-PS", "C400X400SP1-PS.jpg"),
        new KeyValuePair<string, string>("C400X400YZ1", "C400X400YZ1-Faded.jpg"),
        new KeyValuePair<string, string>("C400X400YZ1", "C400X400YZ1-Faded.jpg"),
        new KeyValuePair<string, string>("C400X600A41", "C400X600A41.jpg"),
        new KeyValuePair<string, string>("C400X600A41", "C400X600A41.jpg"),
        new KeyValuePair<string, string>("C400X600A51", "C400X600A41.jpg"),
        new KeyValuePair<string, string>("C400X600A51", "C400X600A41.jpg"),
        new KeyValuePair<string, string>("C400X600A61", "C400X600A61.jpg"),
        new KeyValuePair<string, string>("C400X600A61", "C400X600A61.jpg"),
        new KeyValuePair<string, string>("C400X600AZ1", "C400X600AZ1.jpg"),
        new KeyValuePair<string, string>("C400X600AZ1", "C400X600AZ1.jpg"),
        new KeyValuePair<string, string>("C400X600YX1", "C400X600YX1.jpg"),
        new KeyValuePair<string, string>("C400X600YX1", "C400X600YX1.jpg"),
        new KeyValuePair<string, string>("C400X600YZ1", "C400X600YX1.jpg"),
        new KeyValuePair<string, string>("C400X600YZ1", "C400X600YX1.jpg"),

        new KeyValuePair<string, string>("C600X175SP1-AD", "C600X175SP1-AD-Faded.jpg"),
        new KeyValuePair<string, string>("C600X175SP1-AD", "C600X175SP1-AD-Faded.jpg"),
        new KeyValuePair<string, string>("C600X175SP1-DD", "C600X175SP1-DD.jpg"),
        new KeyValuePair<string, string>("C600X175SP1-DD", "C600X175SP1-DD.jpg"),

        new KeyValuePair<string, string>("C750X050Y1T", "C750X050Y1T.jpg"),
        new KeyValuePair<string, string>("C788X050Y1T", "C788X050Y1T-WithText.jpg"),

        new KeyValuePair<string, string>("F100X150AJT", "F100X150AJT.jpg"),
        new KeyValuePair<string, string>("F100X213AJT", "F100X213AJT.jpg"),
        new KeyValuePair<string, string>("F100X300AJT", "F100X300AJT.jpg"),
        new KeyValuePair<string, string>("F100X363AJT", "F100X363AJT.jpg"),

        new KeyValuePair<string, string>("H100X165F1T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X165F1T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X165H1T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X165H2T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X165H3T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X165H4T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X165H1T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X165H2T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X165H3T", "LG_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X165H4T", "LG_HEATSHR.jpg"),

        new KeyValuePair<string, string>("M200X042FPT", "M200X042FPT.jpg"),
        new KeyValuePair<string, string>("M200X042FQT", "M200X042FPT.jpg"),
        new KeyValuePair<string, string>("M200X042FQT-B", "M200X042FPT.jpg"),
        new KeyValuePair<string, string>("M200X042UPT", "M200X042FPT.jpg"),
        new KeyValuePair<string, string>("M200X042UPT-B", "M200X042FPT.jpg"),

        new KeyValuePair<string, string>("M200X050ACT", "M200X050__T.jpg"),
        new KeyValuePair<string, string>("M200X050AET", "M200X050__T.jpg"),
        new KeyValuePair<string, string>("M200X050AFT", "M200X050__T.jpg"),
        new KeyValuePair<string, string>("M200X050AGT", "M200X050__T.jpg"),
        new KeyValuePair<string, string>("M200X050AIT", "M200X050__T.jpg"),
        new KeyValuePair<string, string>("M200X050Y6T", "M200X050__T.jpg"),
        new KeyValuePair<string, string>("M200X050Y7T", "M200X050__T.jpg"),

        new KeyValuePair<string, string>("M200X080FPT", "M200X080FPT.jpg"),
        new KeyValuePair<string, string>("M200X080FQT", "M200X080FQT.jpg"),
        new KeyValuePair<string, string>("M200X080FQT-B", "M200X080FQT.jpg"),

        new KeyValuePair<string, string>("M200X080UPT", "M200X080UPT.jpg"),
        new KeyValuePair<string, string>("M200X080UPT-B", "M200X080UPT.jpg"),

        new KeyValuePair<string, string>("M200X100ACT", "M200X100__T.jpg"),
        new KeyValuePair<string, string>("M200X100AET", "M200X100__T.jpg"),
        new KeyValuePair<string, string>("M200X100AFT", "M200X100__T.jpg"),
        new KeyValuePair<string, string>("M200X100AGT", "M200X100__T.jpg"),
        new KeyValuePair<string, string>("M200X100AIT", "M200X100__T.jpg"),
        new KeyValuePair<string, string>("M200X100Y6T", "M200X100__T.jpg"),
        new KeyValuePair<string, string>("M200X100Y7T", "M200X100__T.jpg"),

        new KeyValuePair<string, string>("M300X050ACT", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050AET", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050AFT", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050AGT", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050AIT", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050Y6C", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050Y6T", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050Y7C", "M300X050__T.jpg"),
        new KeyValuePair<string, string>("M300X050Y7T", "M300X050__T.jpg"),

        new KeyValuePair<string, string>("M300X100ACT", "M300X100__T.jpg"),
        new KeyValuePair<string, string>("M300X100AET", "M300X100__T.jpg"),
        new KeyValuePair<string, string>("M300X100AFT", "M300X100__T.jpg"),
        new KeyValuePair<string, string>("M300X100AGT", "M300X100__T.jpg"),
        new KeyValuePair<string, string>("M300X100AIT", "M300X100__T.jpg"),
        new KeyValuePair<string, string>("M300X100Y6T", "M300X100__T.jpg"),
        new KeyValuePair<string, string>("M300X100Y7T", "M300X100__T.jpg"),

        new KeyValuePair<string, string>("H050X064H1T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X064H2T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X064H3T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X064H4T", "MD_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H100X064H1T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X064H2T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X064H3T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X064H4T", "MD_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H100X084H1T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X084H2T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X084H3T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X084H4T", "MD_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H200X064H1T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X064H2T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X064H3T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X064H4T", "MD_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H200X084H1T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X084H2T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X084H3T", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X084H4T", "MD_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H050X064H1T-B", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X064H1T-B", "MD_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X064H1T-B", "MD_HEATSHR.jpg"),

        new KeyValuePair<string, string>("R050X075V1T", "R050X075V1T.jpg"),
        new KeyValuePair<string, string>("R050X125V1T", "R050X125V_T-Grayed-Faded.jpg"),
        new KeyValuePair<string, string>("R050X150V1T", "R050X150V_T.jpg"),

        new KeyValuePair<string, string>("R100X075V1T", "R100X0075V_T.jpg"),

        new KeyValuePair<string, string>("R100X125V1T", "R100X0125V_T.jpg"),

        new KeyValuePair<string, string>("R100X150V1T", "R100X0150V_T.jpg"),
        new KeyValuePair<string, string>("R100X150V2T", "R100X0150V_T.jpg"),
        new KeyValuePair<string, string>("R100X150V3T", "R100X0150V_T.jpg"),
        new KeyValuePair<string, string>("R100X150V7T", "R100X0150V_T.jpg"),
        new KeyValuePair<string, string>("R100X150V8T", "R100X0150V_T.jpg"),

        new KeyValuePair<string, string>("R100X225V1T", "R100X0225V_T.jpg"),
        new KeyValuePair<string, string>("R100X225V2T", "R100X0225V_T.jpg"),
        new KeyValuePair<string, string>("R100X225V3T", "R100X0225V_T.jpg"),
        new KeyValuePair<string, string>("R100X225V7T", "R100X0225V_T.jpg"),
        new KeyValuePair<string, string>("R100X225V8T", "R100X0225V_T.jpg"),

        new KeyValuePair<string, string>("R100X400V1T", "R100X0400V1T.jpg"),
        new KeyValuePair<string, string>("R150X150V1T", "R150X0150V1T.jpg"),

        new KeyValuePair<string, string>("R200X150V1T", "R200X0150V_T.jpg"),

        new KeyValuePair<string, string>("R200X400V1T", "R200X0400V1T.jpg"),

        new KeyValuePair<string, string>("R200X225V1T", "R200X225V_T.jpg"),

        new KeyValuePair<string, string>("S050X125V*C", "S050X125V_C.jpg"),

        new KeyValuePair<string, string>("S050X150T1T", "S050X150T1T.jpg"),
        new KeyValuePair<string, string>("S050X150V*C", "s050x150vac.jpg"),

        new KeyValuePair<string, string>("S050X250VATY", "S050X250VATY.jpg"),

        new KeyValuePair<string, string>("S075X075V*C", "S075X075VAC.jpg"),
        new KeyValuePair<string, string>("S075X075VATY", "S075X075VATY.jpg"),

        new KeyValuePair<string, string>("S075X100V*C", "S075X100VAC.jpg"),
        new KeyValuePair<string, string>("S075X100VATY", "S075X100VATY.jpg"),

        new KeyValuePair<string, string>("S075X125T1T", "S075X125T1T.jpg"),
        new KeyValuePair<string, string>("S075X125V*C", "S075X125VAC.jpg"),
        new KeyValuePair<string, string>("S075X125VATY", "S075X125VATY.jpg"),

        new KeyValuePair<string, string>("S075X150V*C", "S075X150VAC.jpg"),
        new KeyValuePair<string, string>("S075X150VATY", "S075X150VATY.jpg"),

        new KeyValuePair<string, string>("S100X075T1T", "S100X075T1T.jpg"),
        new KeyValuePair<string, string>("S100X075V*C", "S100X075VAC.jpg"),
        new KeyValuePair<string, string>("S100X075VA1Y", "S100X075VATY.jpg"),
        new KeyValuePair<string, string>("S100X075VATY", "S100X075VATY.jpg"),

        new KeyValuePair<string, string>("S100X125T1T", "S100X125T1T.jpg"),
        new KeyValuePair<string, string>("S100X125V*C", "S100X125VAC.jpg"),
        new KeyValuePair<string, string>("S100X125VA1Y", "S100X125VATY.jpg"),
        new KeyValuePair<string, string>("S100X125VATY", "S100X125VATY.jpg"),

        new KeyValuePair<string, string>("S100X150T1T", "S100X150T1T.jpg"),
        new KeyValuePair<string, string>("S100X150V*C", "s100x150vac.jpg"),
        new KeyValuePair<string, string>("S100X150V0TY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150V9TY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VA1Y", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VATY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VBTY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VCTY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VDTY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VETY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VFTY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VGTY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VHTY", "S100X150VATY.jpg"),
        new KeyValuePair<string, string>("S100X150VITY", "S100X150VATY.jpg"),

        new KeyValuePair<string, string>("S100X160V*C", "s100x160vac.jpg"),
        new KeyValuePair<string, string>("S100X160VATY", "S100X160VATY.jpg"),
        new KeyValuePair<string, string>("S100X220V*C", "s100x220vac.jpg"),

        new KeyValuePair<string, string>("S100X225T1T", "S100X225T1T.jpg"),
        new KeyValuePair<string, string>("S100X225V*C", "s100x225vac.jpg"),
        new KeyValuePair<string, string>("S100X225V0TY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225V9TY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VA1Y", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VATY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VBTY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VCTY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VDTY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VETY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VFTY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VGTY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VHTY", "S100X225VATY.jpg"),
        new KeyValuePair<string, string>("S100X225VITY", "S100X225VATY.jpg"),

        new KeyValuePair<string, string>("S100X250VA1Y", "S100X250VATY.jpg"),
        new KeyValuePair<string, string>("S100X250VATY", "S100X250VATY.jpg"),

        new KeyValuePair<string, string>("S100X400T1T", "S100X400T1T.jpg"),
        new KeyValuePair<string, string>("S100X400V*C", "s100x400VAC.jpg"),
        new KeyValuePair<string, string>("S100X400VA1Y", "S100X400VATY.jpg"),
        new KeyValuePair<string, string>("S100X400VATY", "S100X400VATY.jpg"),
        new KeyValuePair<string, string>("S100X650V*C", "s100x650VAC.jpg"),
        new KeyValuePair<string, string>("S100X650VA1Y", "S100X650VATY.jpg"),
        new KeyValuePair<string, string>("S100X650VATY", "S100X650VATY.jpg"),

        new KeyValuePair<string, string>("S150X150VATY", "S150X150VATY.jpg"),

        new KeyValuePair<string, string>("S150X225VATY", "S150X225VATY.jpg"),
        new KeyValuePair<string, string>("S150X400VATY", "S150X400VATY.jpg"),

        new KeyValuePair<string, string>("S200X150VATY", "S200X150VATY.jpg"),

        new KeyValuePair<string, string>("S200X225VA1Y", "S200X225VATY.jpg"),
        new KeyValuePair<string, string>("S200X225VATY", "S200X225VATY.jpg"),

        new KeyValuePair<string, string>("S200X250VATY", "S200X250VATY.jpg"),

        new KeyValuePair<string, string>("S200X400VA1Y", "S200X400VATY.jpg"),
        new KeyValuePair<string, string>("S200X400VATY", "S200X400VATY.jpg"),

        new KeyValuePair<string, string>("S200X650VA1Y", "S200X650VATY.jpg"),
        new KeyValuePair<string, string>("S200X650VATY", "S200X650VATY.jpg"),

        new KeyValuePair<string, string>("H050X025H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X025H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X025H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X025H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X034H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X034H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X034H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X034H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X044H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X044H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X044H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X044H4T", "SM_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H075X025H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X025H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X025H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X025H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X034H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X034H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X034H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X034H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X044H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X044H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X044H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X044H4T", "SM_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H100X025H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X025H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X025H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X025H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X034H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X034H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X034H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X034H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X044H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X044H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X044H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X044H4T", "SM_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H150X025H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X025H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X025H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X025H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X034H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X034H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X034H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X034H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X044H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X044H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X044H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X044H4T", "SM_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H200X025H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X025H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X025H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X025H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X034H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X034H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X034H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X034H4T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X044H1T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X044H2T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X044H3T", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X044H4T", "SM_HEATSHR.jpg"),

        new KeyValuePair<string, string>("H050X025H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X034H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H050X044H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X025H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X034H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H075X044H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X025H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X034H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H100X044H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X025H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X034H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H150X044H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X025H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X034H1T-B", "SM_HEATSHR.jpg"),
        new KeyValuePair<string, string>("H200X044H1T-B", "SM_HEATSHR.jpg"),

        new KeyValuePair<string, string>("TTSL-1", "TTSL-1.jpg"),
        new KeyValuePair<string, string>("TTSL10VC3-5", "TTSL10VC3-5.jpg"),
        new KeyValuePair<string, string>("TTSL126VC3-1", "TTSL126VC3-1.jpg"),
        new KeyValuePair<string, string>("TTSL-13", "TTSL-13.jpg"),
        new KeyValuePair<string, string>("TTSL1VC3-5", "TTSL1VC3-5.jpg"),
        new KeyValuePair<string, string>("TTSL1VC3-5-Y", "TTSL1VC3-5-Y.jpg"),

        new KeyValuePair<string, string>("TTSL-2", "TTSL-2.jpg"),
        new KeyValuePair<string, string>("TTSL245VC3-2.5", "TTSL245VC3-2.5.jpg"),
        new KeyValuePair<string, string>("TTSL-247", "TTSL-247.jpg"),
        new KeyValuePair<string, string>("TTSL247VC3-5", "TTSL247VC3-5.jpg"),
        new KeyValuePair<string, string>("TTSL247VC3-5-Y", "TTSL247VC3-5-Y.jpg"),
        new KeyValuePair<string, string>("TTSL-249", "TTSL-249.jpg"),
        new KeyValuePair<string, string>("TTSL-251", "TTSL-251.jpg"),
        new KeyValuePair<string, string>("TTSL251VC3-2.5", "TTSL251VC3-2.5.jpg"),
        new KeyValuePair<string, string>("TTSL-2BU", "TTSL-2BU.jpg"),
        new KeyValuePair<string, string>("TTSL2VC3-10", "TTSL2VC3-10.jpg"),
        new KeyValuePair<string, string>("TTSL2VC3-5", "TTSL2VC3-5.jpg"),
        new KeyValuePair<string, string>("TTSL2VC3-5-Y", "TTSL2VC3-5-Y.jpg"),
        new KeyValuePair<string, string>("TTSL-2YL", "TTSL-2YL.jpg"),

        new KeyValuePair<string, string>("TTSL-3", "TTSL-3.jpg"),
        new KeyValuePair<string, string>("TTSL3VC3-1", "TTSL3VC3-1.jpg"),

        new KeyValuePair<string, string>("TTSL-4", "TTSL-4.jpg"),
        new KeyValuePair<string, string>("TTSL4VC3-5", "TTSL4VC3-5.jpg"),
        new KeyValuePair<string, string>("TTSL4VC3-5-Y", "TTSL4VC3-5-Y.jpg"),

        new KeyValuePair<string, string>("TTSL-5", "TTSL-5.jpg"),
        new KeyValuePair<string, string>("TTSL5VC3-2.5", "TTSL5VC3-2.5.jpg"),

        new KeyValuePair<string, string>("TTSL-6", "TTSL-6.jpg"),
        new KeyValuePair<string, string>("TTSL6VC3-2.5", "TTSL6VC3-2.5.jpg"),
        new KeyValuePair<string, string>("TTSL6VC3-2.5-Y", "TTSL6VC3-2.5-Y.jpg"),

        new KeyValuePair<string, string>("TTSL-7", "TTSL-7.jpg"),
        new KeyValuePair<string, string>("TTSL7VC3-1", "TTSL7VC3-1.jpg"),
        new KeyValuePair<string, string>("TTSL7VC3-1-Y", "TTSL7VC3-1-Y.jpg"),

        new KeyValuePair<string, string>("TTSL8VC3-5", "TTSL9VC3-5.jpg"),
        new KeyValuePair<string, string>("TTSL9VC3-5", "TTSL9VC3-5.jpg")
      });
    }
  }
}
