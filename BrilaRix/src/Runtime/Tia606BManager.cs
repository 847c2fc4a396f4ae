/*
 * Holds one shared set of label data: two-character placeholder keys with localized captions,
 * building classes, identifier captions with per-identifier pattern strings in two styles, and a
 * list of label definitions added by callers. GetLegend cuts a definition's pattern into
 * two-character tokens via GetTokens and, per token, appends a supplied value, a zero-padded range
 * number for "xx", nothing for an unfilled placeholder, or the Extensions.Right result for any
 * other token. GetLegends and GetLegendsForTia606B repeat this over a numeric range. AddTia606B
 * appends definitions and ResetIds numbers them by position. GetTokens and GetLegends refill
 * instance-owned lists on every call.
 */
using BrilaRix.Model.Tia;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Runtime
{
    using BrilaRix.Resources.Localization.Controls;

    public partial class Tia606BManager
    {
        /// <summary>
        /// Display name of the ANSI style, and the first argument of the ANSI PatternInfo entries
        /// below. It comes from the localization resources, so its text follows the UI culture at
        /// the time the type is first used.
        /// </summary>
        public static readonly string ANSI = Resources.TiaANSI;
        /// <summary>
        /// Display name of the ISO style, and the first argument of the ISO PatternInfo entries
        /// below. Like ANSI, it is read once from the resources when the type initializes and is
        /// not refreshed if the culture changes later.
        /// </summary>
        public static readonly string ISO = Resources.TiaISO;
        /// <summary>
        /// Created eagerly when the type initializes, before any caller can reach Instance, so
        /// every caller shares one set of variables, identifiers and stored label definitions.
        /// </summary>
        private static readonly Tia606BManager instance = new Tia606BManager();

        /// <summary>
        /// Maps each two-character placeholder that may appear in a pattern to its localized
        /// caption. The keys also decide how a pattern is read: a token found here is a
        /// placeholder, and any other token is a literal or a bracket marker. Every key must be
        /// exactly two characters, because patterns are only ever cut into pairs.
        /// </summary>
        public IDictionary<string, string> Variables;
        /// <summary>
        /// One entry per identifier, with the building classes it applies to and its ANSI and ISO
        /// patterns. An identifier may list several patterns for the same style, as 517 and 518 do.
        /// </summary>
        public List<ClassToIdent> ClassToIdents;
        /// <summary>
        /// The four building classes, with ids 0 to 3. These match the first argument of every
        /// ClassInfo in ClassToIdents.
        /// </summary>
        public List<Record> AllClasses { get; set; }
        /// <summary>
        /// Identifier captions keyed by the same numbers used in ClassToIdents. The list order is
        /// the order used for index lookups.
        /// </summary>
        public List<Record> AllIdentifiers { get; set; }

        /// <summary>
        /// Label definitions added through AddTia606B. Position in this list is what GetTia606B and
        /// ResetIds treat as the id.
        /// </summary>
        private readonly List<Tia606B> tia606BItems;
        /// <summary>
        /// Reused by every GetTokens call. A list returned earlier is cleared and refilled by the
        /// next call, so callers that need to keep a result must copy it first.
        /// </summary>
        private readonly List<string> tokens;
        /// <summary>
        /// Reused by every GetLegends call, in the same way as tokens: a previously returned list
        /// changes on the next call.
        /// </summary>
        private readonly List<string> legends;

        #region Singleton

        /// <summary>
        /// Protected so that outside code goes through Instance, while derived classes can still
        /// construct their own copy.
        /// </summary>
        protected Tia606BManager()
        {
            // Keys are case-sensitive, so "P1" and "p1" are different tokens. Several keys share a
            // caption: "ii" and "jj" both use TiaNumber, and "TT" and "ss" both use TiaSpace. The
            // key, not the caption, is what matters when a legend is built.
            Variables = new Dictionary<string, string>
            {
                {"cc", Resources.TiaCampus},
                {"bb", Resources.TiaBuilding},
                {"ff", Resources.TiaFloor},
                {"ss", Resources.TiaSpace},
                {"xx", Resources.TiaLocationX},
                {"yy", Resources.TiaLocationY},
                {"c1", Resources.TiaCampus1},
                {"c2", Resources.TiaCampus2},
                {"b1", Resources.TiaBuilding1},
                {"b2", Resources.TiaBuilding2},
                {"f1", Resources.TiaFloor1},
                {"f2", Resources.TiaFloor2},
                {"s1", Resources.TiaSpace1},
                {"s2", Resources.TiaSpace2},
                {"x1", Resources.TiaLocationX1},
                {"x2", Resources.TiaLocationX2},
                {"y1", Resources.TiaLocationY1},
                {"y2", Resources.TiaLocationY2},
                {"bj", Resources.TiaObject},
                {"zz", Resources.TiaDistanceToTermination},
                {"zc", Resources.TiaApproximateDistance},
                {"ii", Resources.TiaNumber},
                {"i1", Resources.TiaNumber1},
                {"i2", Resources.TiaNumber2},
                {"jj", Resources.TiaNumber},
                {"r1", Resources.TiaRack1},
                {"r2", Resources.TiaRack2},
                {"r3", Resources.TiaRack3},
                {"r4", Resources.TiaRack4},
                {"P1", Resources.TiaPort1},
                {"P2", Resources.TiaPort2},
                {"P3", Resources.TiaPort3},
                {"P4", Resources.TiaPort4},
                {"P5", Resources.TiaPort5},
                {"aa", Resources.TiaPatchPanel},
                {"mm", Resources.TiaDistanceFromPathEnd},
                {"nc", Resources.TiaCable},
                {"dd", Resources.TiaGroup},
                {"gg", Resources.TiaCoords},
                {"hh", Resources.TiaHourRating},
                {"fn", Resources.TiaFirestopLocation},
                {"bn", Resources.TiaBackboneName},
                {"rn", Resources.TiaOpticalFiberName},
                {"fr", Resources.TiaFirestopRating},
                {"rr", Resources.TiaRackNumber},
                {"nx", Resources.TiaRangeFrom},
                {"ny", Resources.TiaRangeTo},
                {"np", Resources.TiaPort},
                {"qq", Resources.TiaQualifier},
                {"TT", Resources.TiaSpace},
                {"3U", Resources.TiaUUUCode},
                {"di", Resources.TiaSequenceNumber},
                {"e1", Resources.TiaE1},
                {"e2", Resources.TiaE2},
                {"a1", Resources.TiaA1},
                {"a2", Resources.TiaA2},
            };

            // Pattern syntax: the string is read two characters at a time. "@[" and "@]" enclose
            // an optional part, and they may nest. "@" followed by any other character is that
            // character as literal text; "@-", "@." and "@ " give "-", "." and a space. A pair
            // without "@" must be a key of Variables. Every literal character needs its own "@" so
            // that later pairs stay aligned. For example, "@[cc@-@]bb" splits into "@[", "cc",
            // "@-", "@]", "bb". The second PatternInfo string is the readable form shown to the
            // user, and nothing here derives one form from the other.
            ClassToIdents = new List<ClassToIdent>
            {
                new ClassToIdent
                {
                    // Identifier numbers are the same as the ids in AllIdentifiers. Entries with
                    // five or more digits, such as 5110 or 5183, are separate identifiers and are
                    // not derived from the shorter numbers.
                    Identifier = 511,
                    Classes = new List<ClassInfo>
                    {
                        new ClassInfo(0,false),
                        new ClassInfo(1,false),
                        new ClassInfo(2,false),
                        new ClassInfo(3,false),
                    },
                    Patterns = new List<PatternInfo>
                    {
                        new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss", "[[c-]b-][f]s"),
                        new PatternInfo(ISO, "@[@[@+cc@]@+bb@]@+@[ff@]ss", "[[+c]+b]+[f]s")
                    }
                },

                new ClassToIdent
                {
                    Identifier = 512,
                    Classes = new List<ClassInfo>
                    {
                        new ClassInfo(0,false),
                        new ClassInfo(1,false),
                        new ClassInfo(2,false),
                        new ClassInfo(3,false),
                    },
                    Patterns = new List<PatternInfo>
                    {
                        new PatternInfo(ANSI, "@[@[@[cc@-@]bb@-@]@[ff@]ss@.@]@[xx@]yy", "[[[c-]b-][f]s.][x]y"),
                        new PatternInfo(ISO, "@[@[@[@+cc@]@+bb@]@+@[ff@]ss@.@]@[xx@]yy", "[[[+c]+b]+[f]s.][x]y")
                    }
                },
                new ClassToIdent
                    {
                        Identifier = 513,
                        Classes = new List<ClassInfo>
                        {
                            new ClassInfo(0,false),
                            new ClassInfo(1,false),
                            new ClassInfo(2,false),
                            new ClassInfo(3,false),
                        },
                        Patterns = new List<PatternInfo>
                        {
                            new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]"), 
                            new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]")
                        }
                    },

                new ClassToIdent
                {
                    Identifier = 514,
                    Classes = new List<ClassInfo>
                    {
                        new ClassInfo(0,false),
                        new ClassInfo(1,false),
                        new ClassInfo(2,false),
                        new ClassInfo(3,false),
                    },
                    Patterns = new List<PatternInfo>
                    {
                        new PatternInfo(ANSI, "@[@[@[cc@-@]bb@-@]@[ff@]ss@.@]@[xx@]yy@-r1@[@_r2@]@:@[nx@[ny@]@]", "[[[c-]b-][f]s.][x]y-r1[_r2]:P"), 
                        new PatternInfo(ISO, "@[@[@[@+cc@]@+bb@]@+@[ff@]ss@.@]@[xx@]yy@+r1@[@_r2@]@:@[nx@[ny@]@]", "[[[+c]+b]+[f]s.][x]y+r1[_r2]:P")
                    }
                },
                new ClassToIdent
                    {
                        Identifier = 515,
                        Classes = new List<ClassInfo>
                        {
                            new ClassInfo(0,true),
                            new ClassInfo(1,false),
                            new ClassInfo(2,false),
                            new ClassInfo(3,false),
                        },
                        Patterns = new List<PatternInfo>
                        {
                            new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]@:P1@[@-P2@]@ @/@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-r3@[@_r4@]@:P3@[@-P4@]", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]:P1[-P2] / [[[c2-]b2-][f2]s2.][x2]y2-r3[_r4]:P3[-P4]"),
                            new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@[@_P2@]@ @/@ @[@[@[@+c2@]@+b2@]@+@[f2@]s2@.@]@[x2@]y2@+r3@[@_r4@]@:P3@[@_P4@]", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1[_P2] / [[[+c2]+b2]+[f2]s2.][x2]y2+r3[_r4]:P3[_P4]")
                        }
                    },
                    new ClassToIdent
                        {
                            Identifier = 516,
                            Classes = new List<ClassInfo>
                            {
                                new ClassInfo(0,true),
                                new ClassInfo(1,false),
                                new ClassInfo(2,false),
                                new ClassInfo(3,false),
                            },
                            Patterns = new List<PatternInfo>
                            {
                                new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]@:P1@ @/@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-r3@[@_r4@]@:P3", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]:P1 / [[[c2-]b2-][f2]s2.][x2]y2-r3[_r4]:P3"), 
                                new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@ @/@ @[@[@[@+c2@]@+b2@]@+@[f2@]s2@.@]@[x2@]y2@+r3@[@_r4@]@:P3", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1 / [[[+c2]+b2]+[f2]s2.][x2]y2+r3[_r4]:P3")
                            }
                        },
                        new ClassToIdent
                            {
                                Identifier = 517,
                                Classes = new List<ClassInfo>
                                {
                                    new ClassInfo(0,false),
                                    new ClassInfo(1,false),
                                    new ClassInfo(2,false),
                                    new ClassInfo(3,false),
                                },
                                Patterns = new List<PatternInfo>
                                {
                                    new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@-aa@[nx@[ny@]@]", "[[c1-]b1-][f1]s1-an"),
                                    new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]@:P1@ @/@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-r3@[@_r4@]@:P3", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]:P1 / [[[c2-]b2-][f2]s2.][x2]y2-r3[_r4]:P3"), 
                                    new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:@[nx@[ny@]@]@=@W", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1=W"),
                                    new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@ @/@ @[@[@[@+c2@]@+b2@]@+@[f2@]s2@.@]@[x2@]y2@+r3@[@_r4@]@:P3", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1 / [[[+c2]+b2]+[f2]s2.][x2]y2+r3[_r4]:P3")
                                }
                            },
                            new ClassToIdent
                                {
                                    Identifier = 518,
                                    Classes = new List<ClassInfo>
                                    {
                                        new ClassInfo(0,true),
                                        new ClassInfo(1,true),
                                        new ClassInfo(2,true),
                                        new ClassInfo(3,true),
                                    },
                                    Patterns = new List<PatternInfo>
                                    {
                                        new PatternInfo(ANSI, "@[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-r3@[@_r4@]@:P2", "[[[c2-]b2-][f2]s2.][x2]y2-r3[_r4]:P2"), 
                                        new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-aa@[nx@[ny@]@]@=@X@O", "[[[c-]b-][f]s-an=XO"),
                                        new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@=@X@O", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1=XO"),
                                        new PatternInfo(ISO, "@[@[@+c2@]@+b2@]@+@[f2@]s2@.@[x2@]y2@+r3@[@_r4@]@:@[nx@[ny@]@]", "[[+c2]+b2]+[f2]s2.[x2]y2+r3[_r4]:P2")
                                    }
                                },
                                new ClassToIdent
                                    {
                                        Identifier = 5183,
                                        Classes = new List<ClassInfo>
                                        {
                                            new ClassInfo(0,true),
                                            new ClassInfo(1,true),
                                            new ClassInfo(2,true),
                                            new ClassInfo(3,true),
                                        },
                                        Patterns = new List<PatternInfo>
                                        {
                                            new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-aa@[nx@[ny@]@]@=@X@C@[@:P5@]", "[[c-]b-][f]s-an=XC[:P5]"),
                                            new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@=@X@C@[@:P5@]", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1=XC[:P5]")
                                        }
                                    },
                                    new ClassToIdent
                                        {
                                            Identifier = 5110,
                                            Classes = new List<ClassInfo>
                                            {
                                                new ClassInfo(0,true),
                                                new ClassInfo(1,true),
                                                new ClassInfo(2,true),
                                                new ClassInfo(3,true),
                                            },
                                            Patterns = new List<PatternInfo>
                                            {
                                                new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]@:P1@ @/@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-r3@[@_r4@]@:P3@=@X@L@[@:P5@]", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]:P1 / [[[c2-]b2-][f2]s2.][x2]y2-r3[_r4]:P3=XL[:P5]"),
                                                new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@ @/@ @[@[@[@+c2@]@+b2@]@+@[f2@]s2@.@]@[x2@]y2@+r3@[@_r4@]@:P3@=@X@L@[@:P5@]", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1 / [[[+c2]+b2]+[f2]s2.][x2]y2+r3[_r4]:P3=XL[:P5]")
                                            }
                                        },
                                        new ClassToIdent
                                            {
                                                Identifier = 5111,
                                                Classes = new List<ClassInfo>
                                                {
                                                    new ClassInfo(0,true),
                                                    new ClassInfo(1,true),
                                                    new ClassInfo(2,true),
                                                    new ClassInfo(3,true),
                                                },
                                                Patterns = new List<PatternInfo>
                                                {
                                                    new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]@:P1@ @/@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-r3@[@_r4@]@:P3@=@X@Szz", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]:P1 / [[[c2-]b2-][f2]s2.][x2]y2-r3[_r4]:P3=XSz"),
                                                    new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-aa@[nx@[ny@]@]@=@X@Szz", "[[c-]b-][f]s-an=XSz"),
                                                    new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@=@X@Szz", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1=XSz"), 
                                                    new PatternInfo(ISO, "@[@[@[@+c1@]@+b1@]@+@[f1@]s1@.@]@[x1@]y1@+r1@[@_r2@]@:P1@ @/@ @[@[@[@+c2@]@+b2@]@+@[f2@]s2@.@]@[x2@]y2@+r3@[@_r4@]@:P3@=@X@Szz", "[[[+c1]+b1]+[f1]s1.][x1]y1+r1[_r2]:P1 / [[[+c2]+b2]+[f2]s2.][x2]y2+r3[_r4]:P3=XSz")
                                                }
                                            },
                                            new ClassToIdent
                                                {
                                                    Identifier = 5112,
                                                    Classes = new List<ClassInfo>
                                                    {
                                                        new ClassInfo(0,false),
                                                        new ClassInfo(1,false),
                                                        new ClassInfo(2,false),
                                                        new ClassInfo(3,false),
                                                    },
                                                    Patterns = new List<PatternInfo>
                                                    {
                                                        new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-@T@M@G@B", "[[cm-]bm-][fm]sm-TMGB"),
                                                        new PatternInfo(ISO, "@[@[@+cc@]@+bb@]@+@[ff@]ss@=@T@M@G@B", "[[+cm]+bm]+[fm]sm=TMGB")
                                                    }
                                                },
                                                new ClassToIdent
                                                    {
                                                        Identifier = 5113,
                                                        Classes = new List<ClassInfo>
                                                        {
                                                            new ClassInfo(0,false),
                                                            new ClassInfo(1,false),
                                                            new ClassInfo(2,false),
                                                            new ClassInfo(3,false),
                                                        },
                                                        Patterns = new List<PatternInfo>
                                                        {
                                                            new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-@T@G@B@[ii@]", "[[ct-]bt-][ft]st-TGB[i]"),
                                                            new PatternInfo(ISO, "@[@[@+cc@]@+bb@]@+@[ff@]ss@=@T@G@B@[ii@]", "[[+cm]+bm]+[fm]sm=TGB")
                                                        }
                                                    },
                                                    new ClassToIdent
                                                        {
                                                            Identifier = 5114,
                                                            Classes = new List<ClassInfo>
                                                            {
                                                                new ClassInfo(0,true),
                                                                new ClassInfo(1,true),
                                                                new ClassInfo(2,true),
                                                                new ClassInfo(3,true),
                                                            },
                                                            Patterns = new List<PatternInfo>
                                                            {
                                                                new PatternInfo(ANSI, "@[@[@[cc@-@]bb@-@]@[ff@]ss@.@]@[xx@]yy@=@R@G@B@[jj@]", "[[[c-]b-][f]s.][x]y=RGB[j]"),
                                                                new PatternInfo(ISO, "@[@[@[@+cc@]@+bb@]@+@[ff@]ss@.@]@[xx@]yy@=@R@G@B@[jj@]", "[[[+c]+b]+[f]s.][x]y=RGB[j]")
                                                            }
                                                        },
                                                        new ClassToIdent
                                                            {
                                                                Identifier = 5115,
                                                                Classes = new List<ClassInfo>
                                                                {
                                                                    new ClassInfo(0,true),
                                                                    new ClassInfo(1,true),
                                                                    new ClassInfo(2,true),
                                                                    new ClassInfo(3,true),
                                                                },
                                                                Patterns = new List<PatternInfo>
                                                                {
                                                                    new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@=@M@B@N", "[[c-]b-][f]s=MBN"),
                                                                    new PatternInfo(ISO, "@[@[@+cc@]@+bb@]@+@[ff@]ss@=@M@B@N", "[[+c]+b]+[f]s=MBN")
                                                                }
                                                            },

                                                            new ClassToIdent
                                                                {
                                                                    Identifier = 5116,
                                                                    Classes = new List<ClassInfo>
                                                                    {
                                                                        new ClassInfo(0,false),
                                                                        new ClassInfo(1,false),
                                                                        new ClassInfo(2,false),
                                                                        new ClassInfo(3,false),
                                                                    },
                                                                    Patterns = new List<PatternInfo>
                                                                    {
                                                                        new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@=@B@C@T", "[[cm-]bm-][fm]sm / [[ce-]be-][fe]se=BCT")
                                                                    }
                                                                },

                                                                new ClassToIdent
                                                                    {
                                                                        Identifier = 5117,
                                                                        Classes = new List<ClassInfo>
                                                                        {
                                                                            new ClassInfo(0,true),
                                                                            new ClassInfo(1,false),
                                                                            new ClassInfo(2,false),
                                                                            new ClassInfo(3,false),
                                                                        },
                                                                        Patterns = new List<PatternInfo>
                                                                        {
                                                                            new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@-@T@M@G@B@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@-@T@G@B@[i2@]", "[[cm-]bm-][fm]sm-TMGB / [[c2-]b2-][f2]s2-TGB[i2]"), 
                                                                            new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@-@T@G@B@[i1@]@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@-@T@G@B@[i2@]", "[[c1-]b1-][f1]s1-TGB[i1] / [[c2-]b2-][f2]s2-TGB[i2]")
                                                                        }
                                                                    },

                                                                    new ClassToIdent
                                                                        {
                                                                            Identifier = 5118,
                                                                            Classes = new List<ClassInfo>
                                                                            {
                                                                                new ClassInfo(0,true),
                                                                                new ClassInfo(1,false),
                                                                                new ClassInfo(2,false),
                                                                                new ClassInfo(3,false),
                                                                            },
                                                                            Patterns = new List<PatternInfo>
                                                                            {
                                                                                new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@-@T@G@B@[i1@]@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@-@T@G@B@[i2@]", "[[c1-]b1-][f1]s1-TGB[i1] / [[c2-]b2-][f2]s2-TGB[i2]")
                                                                            }
                                                                        },

                                                                        new ClassToIdent
                                                                            {
                                                                                Identifier = 5119,
                                                                                Classes = new List<ClassInfo>
                                                                                {
                                                                                    new ClassInfo(0,false),
                                                                                    new ClassInfo(1,false),
                                                                                    new ClassInfo(2,false),
                                                                                    new ClassInfo(3,false),
                                                                                },
                                                                                Patterns = new List<PatternInfo>
                                                                                {
                                                                                    new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-@T@M@G@B@ @/@ bj", "[[cM-]bM-][fM]sM-TMGB / object")
                                                                                }
                                                                            },

                                                                            new ClassToIdent
                                                                                {
                                                                                    Identifier = 5120,
                                                                                    Classes = new List<ClassInfo>
                                                                                    {
                                                                                        new ClassInfo(0,false),
                                                                                        new ClassInfo(1,false),
                                                                                        new ClassInfo(2,false),
                                                                                        new ClassInfo(3,false),
                                                                                    },
                                                                                    Patterns = new List<PatternInfo>
                                                                                    {
                                                                                        new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-@T@M@B@[ii@]@ @/@ bj", "[[cT-]bT-][fT]sT-TMB[i] / object")
                                                                                    }
                                                                                },

                                                                                new ClassToIdent
                                                                                    {
                                                                                        Identifier = 5121,
                                                                                        Classes = new List<ClassInfo>
                                                                                        {
                                                                                            new ClassInfo(0,true),
                                                                                            new ClassInfo(1,true),
                                                                                            new ClassInfo(2,true),
                                                                                            new ClassInfo(3,true),
                                                                                        },
                                                                                        Patterns = new List<PatternInfo>
                                                                                        {
                                                                                            new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@=@M@B@N@ @/@ bj", "[[c-]b-][f]s=MBN / object")
                                                                                        }
                                                                                    },

                                                                                    new ClassToIdent
                                                                                        {
                                                                                            Identifier = 5122,
                                                                                            Classes = new List<ClassInfo>
                                                                                            {
                                                                                                new ClassInfo(0,true),
                                                                                                new ClassInfo(1,true),
                                                                                                new ClassInfo(2,true),
                                                                                                new ClassInfo(3,true),
                                                                                            },
                                                                                            Patterns = new List<PatternInfo>
                                                                                            {
                                                                                                new PatternInfo(ANSI, "@[@[@[cc@-@]bb@-@]@[ff@]ss@.@]@[xx@]yy@=@R@G@B@[jj@]@ @/@ bj", "[[[c-]b-][f]s.][x]y=RGB[j] / object")
                                                                                            }
                                                                                        },

                                                                                        new ClassToIdent
                                                                                            {
                                                                                                Identifier = 611,
                                                                                                Classes = new List<ClassInfo>
                                                                                                {
                                                                                                    new ClassInfo(0,true),
                                                                                                    new ClassInfo(1,false),
                                                                                                    new ClassInfo(2,false),
                                                                                                    new ClassInfo(3,false),
                                                                                                },
                                                                                                Patterns = new List<PatternInfo>
                                                                                                {
                                                                                                    new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@.@[x1@]y1@-r1@[@_r2@]@:P1@[@-P2@]@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@.@[x2@]y2@-r3@[@_r4@]@:P3@[@-P4@]", "[[c1-]b1-][f1]s1.[x1]y1-r1[_r2]:P1[-P2] / [[c2-]b2-][f2]s2.[x2]y2-r3[_r4]:P3[-P4]"),
                                                                                                    new PatternInfo(ANSI, "f1s1@ @/@ f2s2@-nc", "f1s1 / f2s2-n")
                                                                                                }
                                                                                            },

                                                                                            new ClassToIdent
                                                                                                {
                                                                                                    Identifier = 612,
                                                                                                    Classes = new List<ClassInfo>
                                                                                                    {
                                                                                                        new ClassInfo(0,true),
                                                                                                        new ClassInfo(1,false),
                                                                                                        new ClassInfo(2,false),
                                                                                                        new ClassInfo(3,false),
                                                                                                    },
                                                                                                    Patterns = new List<PatternInfo>
                                                                                                    {
                                                                                                        new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@.@[x1@]y1@-r1@[@_r2@]@:P1@[@-P2@]@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@.@[x2@]y2@-r3@[@_r4@]@:P3@[@-P4@]", "[[c1-]b1-][f1]s1.[x1]y1-r1[_r2]:P1[-P2] / [[c2-]b2-][f2]s2.[x2]y2-r3[_r4]:P3[-P4]"),
                                                                                                        new PatternInfo(ANSI, "f1s1@ @/@ f2s2@-nc@.dd", "f1s1 / f2s2-n.d")
                                                                                                    }
                                                                                                },
                                                                                                new ClassToIdent
                                                                                                    {
                                                                                                        Identifier = 613,
                                                                                                        Classes = new List<ClassInfo>
                                                                                                        {
                                                                                                            new ClassInfo(0,true),
                                                                                                            new ClassInfo(1,true),
                                                                                                            new ClassInfo(2,true),
                                                                                                            new ClassInfo(3,true),
                                                                                                        },
                                                                                                        Patterns = new List<PatternInfo>
                                                                                                        {
                                                                                                            new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@.@[x1@]y1@-r1@[@_r2@]@:P1@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@.@[x2@]y2@-r3@[@_r4@]@:P3@=@X@Szz@[@(gg@)@]", "[[c1-]b1-][f1]s1.[x1]y1-r1[_r2]:P1 / [[c2-]b2-][f2]s2.[x2]y2-r3[_r4]:P3=XSz[(g)]"),
                                                                                                            new PatternInfo(ANSI, "f1s1@ @/@ f2s2@-nc@.dd@=@X@Szc@[@(gg@)@]", "f1s1 / f2s2-n.d=XSz[(g)]")
                                                                                                        }
                                                                                                    },

                                                                                                    new ClassToIdent
                                                                                                        {
                                                                                                            Identifier = 614,
                                                                                                            Classes = new List<ClassInfo>
                                                                                                            {
                                                                                                                new ClassInfo(0,true),
                                                                                                                new ClassInfo(1,false),
                                                                                                                new ClassInfo(2,false),
                                                                                                                new ClassInfo(3,false),
                                                                                                            },
                                                                                                            Patterns = new List<PatternInfo>
                                                                                                            {
                                                                                                                new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@ @/@ @[@[c2@-@]b2@-@]@[f2@]s2@=@U@(ii@[@(di@)@]@)@=@F@[mm@]", "[[c1-]b1-][f1]s1 / [[c2-]b2-][f2]s2=U(n[(d)])=F[m]"),
                                                                                                                new PatternInfo(ANSI, "ff@-@F@S@Lfn@(hh@)", "f-FSLn(h)")
                                                                                                            }
                                                                                                        },

                                                                                                        new ClassToIdent
                                                                                                            {
                                                                                                                Identifier = 711,
                                                                                                                Classes = new List<ClassInfo>
                                                                                                                {
                                                                                                                    new ClassInfo(0,true),
                                                                                                                    new ClassInfo(1,true),
                                                                                                                    new ClassInfo(2,true),
                                                                                                                    new ClassInfo(3,false),
                                                                                                                },
                                                                                                                Patterns = new List<PatternInfo>
                                                                                                                {
                                                                                                                    new PatternInfo(ANSI, "cc", "c")
                                                                                                                }
                                                                                                            },

                                                                                                            new ClassToIdent
                                                                                                                {
                                                                                                                    Identifier = 712,
                                                                                                                    Classes = new List<ClassInfo>
                                                                                                                    {
                                                                                                                        new ClassInfo(0,true),
                                                                                                                        new ClassInfo(1,true),
                                                                                                                        new ClassInfo(2,false),
                                                                                                                        new ClassInfo(3,false),
                                                                                                                    },
                                                                                                                    Patterns = new List<PatternInfo>
                                                                                                                    {
                                                                                                                        new PatternInfo(ANSI, "@[cc@-@]bb", "[c-]b")
                                                                                                                    }
                                                                                                                },

                                                                                                                new ClassToIdent
                                                                                                                    {
                                                                                                                        Identifier = 713,
                                                                                                                        Classes = new List<ClassInfo>
                                                                                                                        {
                                                                                                                            new ClassInfo(0,true),
                                                                                                                            new ClassInfo(1,true),
                                                                                                                            new ClassInfo(2,false),
                                                                                                                            new ClassInfo(3,false),
                                                                                                                        },
                                                                                                                        Patterns = new List<PatternInfo>
                                                                                                                        {
                                                                                                                            new PatternInfo(ANSI, "@[c1@-@]b1@-@[f1@]s1@.@[x1@]y1@-r1@[@_r2@]@:P1@[@-P2@]@ @/@ @[c2@-@]b2@-@[f2@]s2@.@[x2@]y2@-r3@[@_r4@]@:P3@[@-P4@]", "[c1-]b1-[f1]s1.[x1]y1-r1[_r2]:P1[-P2] / [c2-]b2-[f2]s2.[x2]y2-r3[_r4]:P3[-P4]"), 
                                                                                                                            new PatternInfo(ANSI, "@[c1@-@]b1@[@-@[f1@]s1@]@ @/@ @[c2@-@]b2@[@-@[f2@]s2@]@-nc", "[c1-]b1[-[f1]s1] / [c2-]b2[-[f2]s2]-n")
                                                                                                                        }
                                                                                                                    },

                                                                                                                    new ClassToIdent
                                                                                                                        {
                                                                                                                            Identifier = 714,
                                                                                                                            Classes = new List<ClassInfo>
                                                                                                                            {
                                                                                                                                new ClassInfo(0,true),
                                                                                                                                new ClassInfo(1,true),
                                                                                                                                new ClassInfo(2,false),
                                                                                                                                new ClassInfo(3,false),
                                                                                                                            },
                                                                                                                            Patterns = new List<PatternInfo>
                                                                                                                            {
                                                                                                                                new PatternInfo(ANSI, "@[c1@-@]b1@-@[f1@]s1@.@[x1@]y1@-r1@[@_r2@]@:P1@ @/@ @[c2@-@]b2@-@[f2@]s2@.@[x2@]y2@-r3@[@_r4@]@:P3", "[c1-]b1-[f1]s1.[x1]y1-r1[_r2]:P1 / [c2-]b2-[f2]s2.[x2]y2-r3[_r4]:P3"),
                                                                                                                                new PatternInfo(ANSI, "@[c1@-@]b1@[@-@[f1@]s1@]@ @/@ @[c2@-@]b2@[@-@[f2@]s2@]@-nc@.dd", "[c1-]b1[-[f1]s1] / [c2-]b2[-[f2]s2]-n.d")
                                                                                                                            }
                                                                                                                        },

                                                                                                                        new ClassToIdent
                                                                                                                            {
                                                                                                                                Identifier = 715,
                                                                                                                                Classes = new List<ClassInfo>
                                                                                                                                {
                                                                                                                                    new ClassInfo(0,true),
                                                                                                                                    new ClassInfo(1,true),
                                                                                                                                    new ClassInfo(2,true),
                                                                                                                                    new ClassInfo(3,true),
                                                                                                                                },
                                                                                                                                Patterns = new List<PatternInfo>
                                                                                                                                {
                                                                                                                                    new PatternInfo(ANSI, "@[c1@-@]b1@-@[f1@]s1@.@[x1@]y1@-r1@[@_r2@]@:P1@ @/@ @[c2@-@]b2@-@[f2@]s2@.@[x2@]y2@-r3@[@_r4@]@:P3@=@X@Szz@[@(gg@)@]", "[c1-]b1-[f1]s1.[x1]y1-r1[_r2]:P1 / [c2-]b2-[f2]s2.[x2]y2-r3[_r4]:P3=XSz[(g)]"),
                                                                                                                                    new PatternInfo(ANSI, "@[c1@-@]b1@[@-@[f1@]s1@]@ @/@ @[c2@-@]b2@[@-@[f2@]s2@]@-nc@.dd@=@X@Szz@[@(gg@)@]", "[c1-]b1[-[f1]s1] / [c2-]b2[-[f2]s2]-n.d=XSz[(g)]")
                                                                                                                                }
                                                                                                                            },

                                                                                                                            new ClassToIdent
                                                                                                                                {
                                                                                                                                    Identifier = 93,
                                                                                                                                    Classes = new List<ClassInfo>
                                                                                                                                    {
                                                                                                                                        new ClassInfo(0,true),
                                                                                                                                        new ClassInfo(1,true),
                                                                                                                                        new ClassInfo(2,true),
                                                                                                                                        new ClassInfo(3,true),
                                                                                                                                    },
                                                                                                                                    Patterns = new List<PatternInfo>
                                                                                                                                    {
                                                                                                                                        new PatternInfo(ANSI, "cc@-TT@[@(gg@)@]", "c-T[(g)]"), 
                                                                                                                                        new PatternInfo(ANSI, "cc@-3U@[@(gg@)@]", "c-UUU[(g)]")
                                                                                                                                    }
                                                                                                                                },

                                                                                                                                new ClassToIdent
                                                                                                                                    {
                                                                                                                                        Identifier = 941,
                                                                                                                                        Classes = new List<ClassInfo>
                                                                                                                                        {
                                                                                                                                            new ClassInfo(0,true),
                                                                                                                                            new ClassInfo(1,true),
                                                                                                                                            new ClassInfo(2,true),
                                                                                                                                            new ClassInfo(3,true),
                                                                                                                                        },
                                                                                                                                        Patterns = new List<PatternInfo>
                                                                                                                                        {
                                                                                                                                            new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@ @/@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@=@U@(ii@[@(di@)@]@)", "[[[c1-]b1-][f1]s1.][x1]y1 / [[[c2-]b2-][f2]s2.][x2]y2=U(n[(d)])"),
                                                                                                                                            new PatternInfo(ANSI, "@[@[cc@-@]bb@-@]@[ff@]ss@-3U@.ii@[@.di@]@[@(qq@)@]", "[[c-]b-][f]s-UUU.n[.d][(q)]")
                                                                                                                                        }
                                                                                                                                    },

                                                                                                                                    new ClassToIdent
                                                                                                                                        {
                                                                                                                                            Identifier = 942,
                                                                                                                                            Classes = new List<ClassInfo>
                                                                                                                                            {
                                                                                                                                                new ClassInfo(0,true),
                                                                                                                                                new ClassInfo(1,true),
                                                                                                                                                new ClassInfo(2,true),
                                                                                                                                                new ClassInfo(3,true),
                                                                                                                                            },
                                                                                                                                            Patterns = new List<PatternInfo>
                                                                                                                                            {
                                                                                                                                                new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@ @/@ @[@[c1@-@]b1@-@]@[f2@]s2@=@U@(ii@[@(di@)@]@)", "[[c1-]b1-][f1]s1 / [[c1-]b1-][f2]s2=U(n[(d)])"),
                                                                                                                                                new PatternInfo(ANSI, "@[@[c1@-@]b1@-@]@[f1@]s1@ @/@ @[f2@]s2@=3U@.ii@[@.di@]@[@(gg@)@]", "[[c1-]b1-][f1]s1 / [f2]s2=UUU.n[.d][(g)]")
                                                                                                                                            }
                                                                                                                                        },

                                                                                                                                        new ClassToIdent
                                                                                                                                            {
                                                                                                                                                Identifier = 943,
                                                                                                                                                Classes = new List<ClassInfo>
                                                                                                                                                {
                                                                                                                                                    new ClassInfo(0,true),
                                                                                                                                                    new ClassInfo(1,true),
                                                                                                                                                    new ClassInfo(2,true),
                                                                                                                                                    new ClassInfo(3,true),
                                                                                                                                                },
                                                                                                                                                Patterns = new List<PatternInfo>
                                                                                                                                                {
                                                                                                                                                    new PatternInfo(ANSI, "@[c1@-@]b1@-@[f1@]s1@=@U@(ii@[@(di@)@]@)", "[c1-]b1-[f1]s1=U(n[(d)])"),
                                                                                                                                                    new PatternInfo(ANSI, "@[cc@-@]bb@-@[@[ff@]ss@]@E@N@.ii@[@.di@]@[@(qq@)@]", "[c-]b-[[f]s]EN.n[.d][(q)]")
                                                                                                                                                }
                                                                                                                                            },

                                                                                                                                            new ClassToIdent
                                                                                                                                                {
                                                                                                                                                    Identifier = 944,
                                                                                                                                                    Classes = new List<ClassInfo>
                                                                                                                                                    {
                                                                                                                                                        new ClassInfo(0,true),
                                                                                                                                                        new ClassInfo(1,true),
                                                                                                                                                        new ClassInfo(2,true),
                                                                                                                                                        new ClassInfo(3,true),
                                                                                                                                                    },
                                                                                                                                                    Patterns = new List<PatternInfo>
                                                                                                                                                    {
                                                                                                                                                        new PatternInfo(ANSI, "@[c1@-@]b1@[@-@[f1@]s1@]@ @/@ @[c2@-@]b2@[@-@[f2@]s2@]@=@U@(ii@[@(di@)@]@)", "[c1-]b1[-[f1]s1]/[c2-]b2[-[f2]s2]=U(n[(d)])"),
                                                                                                                                                        new PatternInfo(ANSI, "cc@-3U@.ii@[@.di@]@[@(qq@)@]", "c-UUU.n[.d][(q)]")
                                                                                                                                                    }
                                                                                                                                                },

                                                                                                                                                new ClassToIdent
                                                                                                                                                    {
                                                                                                                                                        Identifier = 945,
                                                                                                                                                        Classes = new List<ClassInfo>
                                                                                                                                                        {
                                                                                                                                                            new ClassInfo(0,true),
                                                                                                                                                            new ClassInfo(1,true),
                                                                                                                                                            new ClassInfo(2,true),
                                                                                                                                                            new ClassInfo(3,true),
                                                                                                                                                        },
                                                                                                                                                        Patterns = new List<PatternInfo>
                                                                                                                                                        {
                                                                                                                                                            new PatternInfo(ANSI, "cc@-TT@[@(gg@)@]@=@U@(ii@[@(di@)@]@)", "c-T[(g)]=U(n[(d)])"),
                                                                                                                                                            new PatternInfo(ANSI, "cc@-@E@N@.ii@[@.di@]@[@(qq@)@]", "c-EN.n[.d][(q)]")
                                                                                                                                                        }
                                                                                                                                                    },

                                                                                                                                                    new ClassToIdent
                                                                                                                                                        {
                                                                                                                                                            Identifier = 101,
                                                                                                                                                            Classes = new List<ClassInfo>
                                                                                                                                                            {
                                                                                                                                                                new ClassInfo(0,true),
                                                                                                                                                                new ClassInfo(1,true),
                                                                                                                                                                new ClassInfo(2,true),
                                                                                                                                                                new ClassInfo(3,true),
                                                                                                                                                            },
                                                                                                                                                            Patterns = new List<PatternInfo>
                                                                                                                                                            {
                                                                                                                                                                new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]@:P1@ @\\@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-r3@[@_r4@]@:P3", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]:P1 \\ [[[c2-]b2-][f2]s2.][x2]y2-r3[_r4]:P3"), 
                                                                                                                                                                new PatternInfo(ANSI, "@[@[f1@]s1@.@]@[x1@]y1@-a1@:P1@ @\\@ @[@[f2@]s2@.@]@[x2@]y2@-a2@:P2", "[[f1]s1.][x1]y1-a1:P1 \\ [[f2]s2.][x2]y2-a2:P2")
                                                                                                                                                            }
                                                                                                                                                        },

                                                                                                                                                        new ClassToIdent
                                                                                                                                                            {
                                                                                                                                                                Identifier = 102,
                                                                                                                                                                Classes = new List<ClassInfo>
                                                                                                                                                                {
                                                                                                                                                                    new ClassInfo(0,true),
                                                                                                                                                                    new ClassInfo(1,true),
                                                                                                                                                                    new ClassInfo(2,true),
                                                                                                                                                                    new ClassInfo(3,true),
                                                                                                                                                                },
                                                                                                                                                                Patterns = new List<PatternInfo>
                                                                                                                                                                {
                                                                                                                                                                    new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-r1@[@_r2@]@:P1@ @\\@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-e2@-s2@:P2", "[[[c1-]b1-][f1]s1.][x1]y1-r1[_r2]:P1 \\ [[[c2-]b2-][f2]s2.][x2]y2-e2-s2:P2"),
                                                                                                                                                                    new PatternInfo(ANSI, "@[@[f1@]s1@.@]@[x1@]y1@-a1@:P1@ @\\@ @[@[f2@]s2@.@]@[x2@]y2@-e2@-s2@:P2", "[[f1]s1.][x1]y1-a1:P1 \\ [[f2]s2.][x2]y2-e2-s2:P2")
                                                                                                                                                                }
                                                                                                                                                            },

                                                                                                                                                            new ClassToIdent
                                                                                                                                                                {
                                                                                                                                                                    Identifier = 103,
                                                                                                                                                                    Classes = new List<ClassInfo>
                                                                                                                                                                    {
                                                                                                                                                                        new ClassInfo(0,true),
                                                                                                                                                                        new ClassInfo(1,true),
                                                                                                                                                                        new ClassInfo(2,true),
                                                                                                                                                                        new ClassInfo(3,true),
                                                                                                                                                                    },
                                                                                                                                                                    Patterns = new List<PatternInfo>
                                                                                                                                                                    {
                                                                                                                                                                        new PatternInfo(ANSI, "@[@[@[c1@-@]b1@-@]@[f1@]s1@.@]@[x1@]y1@-e1@-s1@:P1@ @\\@ @[@[@[c2@-@]b2@-@]@[f2@]s2@.@]@[x2@]y2@-e2@-s2@:P2", "[[[c1-]b1-][f1]s1.][x1]y1-e1-s1:P1 \\ [[[c2-]b2-][f2]s2.][x2]y2-e2-s2:P2"),
                                                                                                                                                                        new PatternInfo(ANSI, "@[@[f1@]s1@.@]@[x1@]y1@-e1@-s1@:P1@ @\\@ @[@[f2@]s2@.@]@[x2@]y2@-e2@-s2@:P2", "[[f1]s1.][x1]y1-e1-s1:P1 \\ [[f2]s2.][x2]y2-e2-s2:P2")
                                                                                                                                                                    }
                                                                                                                                                                } 

            };
            // Starts empty. Definitions are added only through AddTia606B.
            tia606BItems = new List<Tia606B>();
            // Shared buffers for GetTokens and GetLegends. They are allocated once here and only
            // cleared afterwards.
            tokens = new List<string>();
            // Holds the result of the most recent GetLegends call.
            legends = new List<string>();

            #region All Classes

            // Ids 0 to 3 must stay in step with the ClassInfo indexes used in ClassToIdents.
            AllClasses = new List<Record>
            {
                new Record(0, "Class 1 - Single Building Single Telecomm Space"),
                new Record(1, "Class 2 - Single Building Multiple Telecomm Spaces"),
                new Record(2, "Class 3 - Campus with Multiple Buildings"),
                new Record(3, "Class 4 - Multiple Campuses"),
            };

            #endregion

            #region Identifiers

            // Each Record id must match an Identifier in ClassToIdents, so that a caption and its
            // patterns can be paired by number.
            AllIdentifiers = new List<Record>
            {
                new Record(511, "Telecommunications Space (TS)"),
                new Record(512, "Cabinet, rack, enclosure, wall segment"),
                new Record(513, "Patch Panel"),
                new Record(514, "Port on Patch Panel"),
                new Record(515, "Cabling Subsystem 2 or 3 (backbone)"),
                new Record(516, "Port within Cabling Subsystem 2 or 3"),
                new Record(517, "Horizontal Link"),
                new Record(518, "Equipment outlet or telecommunications outlet"),
                new Record(5183, "Consolidation point"),

                new Record(5110, "Port in ZDA in data center"),
                new Record(5111, "Splice in Cabling Subsystem 1 link"),

                new Record(5112, "TMGB - telecommunications main grounding busbar"),
                new Record(5113, "TGB - telecommunications grounding busbar"),
                new Record(5114, "RGB - rack grounding busbar"),
                new Record(5115, "mesh-BN mesh bonding network"),
                new Record(5116, "BCT – bonding conductor for telecommunication"),
                new Record(5117, "TBB – telecommunication bonding backbone"),
                new Record(5118, "GE – grounding equalizer"),
                new Record(5119, "Bonding conductor from object to TMGB"),
                new Record(5120, "Bonding conductor from object to TGB"),
                new Record(5121, "Bonding conductor from object to mesh-BN"),
                new Record(5122, "Bonding conductor from object to RGB"),

                new Record(611, "Building Cabling Subsystem 2 or 3 (backbone) cable"),
                new Record(612, "Building Cabling Subsystem 2 or 3 pair / port"),
                new Record(613, "Building Cabling Subsystem 2 or 3 cable splice"),
                new Record(614, "Firestop location"),

                new Record(711, "Campus or site"),
                new Record(712, "Building"),
                new Record(713, "Inter-building cable"),
                new Record(714, "Inter-building cable pair / port"),
                new Record(715, "Inter-building cable splice"),

                new Record(93, "Outdoor telecommunication space"),

                new Record(941, "Intra-space pathway"),
                new Record(942, "Building pathway"),
                new Record(943, "Building entrance pathway"),
                new Record(944, "Outside plant pathway"),
                new Record(945, "Campus entrance pathway"),
                new Record(101, "Patch cord"),
                new Record(102, "Equipment cord"),
                new Record(103, "Direct cable between equipment")

            };

            #endregion
        }

        /// <summary>
        /// Always the same object, namely the one built in the static field initializer.
        /// </summary>
        public static Tia606BManager Instance
        {
            // Static field initializers run in the order they are written, so ANSI and ISO are
            // already set when the initializer of instance runs the constructor that passes them
            // to every PatternInfo; declaring instance above them would give those entries null
            // style names. The runtime runs the type initializer once, so even concurrent first
            // reads of this property see the same object. Objects made by derived classes through
            // the protected constructor are separate, with their own definitions and buffers, and
            // this property never returns them.
            get { return instance; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Splits a pattern into two-character tokens from the start. For example, "@[cc@-@]bb"
        /// gives "@[", "cc", "@-", "@]", "bb". An odd-length pattern makes Substring throw on the
        /// last, one-character piece. An empty pattern gives an empty list. A null pattern throws
        /// when Length is read.
        /// </summary>
        public List<string> GetTokens(string pattern)
        {
            // The list is shared, so the previous result is discarded here.
            tokens.Clear();
            // Steps by two because every token, whether placeholder, literal or bracket marker, is
            // exactly two characters wide.
            for (var i = 0; i < pattern.Length; i = i + 2)
            {
                // Substring(i, 2) needs i + 2 to be no more than the length. For a five-character
                // pattern such as "@[cc@", i takes 0, 2 and 4; the pairs "@[" and "cc" are added,
                // then Substring(4, 2) throws ArgumentOutOfRangeException. Because the shared list
                // was cleared first, it is left holding those two tokens after the exception, not
                // the previous result.
                var token = pattern.Substring(i, 2);
                // Tokens are appended in pattern order, and GetLegend relies on that order to
                // build the legend left to right. Repeated tokens are kept, so a pattern
                // containing "@-" twice yields two separate "@-" entries, and a six-character
                // pattern always yields exactly three tokens.
                tokens.Add(token);
            }
            // Returns the shared instance, not a copy.
            return tokens;
        }

        /// <summary>
        /// Sets each stored item's Id to its current list position, starting at 0. This must run
        /// after items are added or removed, because AddTia606B leaves new items with Id -1 and
        /// GetTia606B looks items up by position.
        /// </summary>
        public void ResetIds()
        {
            // Positions run from 0 to Count - 1, so after this loop every stored item's Id is
            // unique and non-negative. Because AddTia606B only appends, items that already had Ids
            // keep the same numbers, and only newly appended items, still at -1, receive new
            // values. For example, with two numbered items and one new item, the new one gets Id
            // 2. An empty list leaves the loop without running.
            for (var i = 0; i < tia606BItems.Count; i++)
            {
                // This writes through to the caller's object, since AddTia606B stores the
                // reference it is given, so a caller holding a definition sees its Id change here.
                // Once the Id is no longer -1, a later AddTia606B call with that same object
                // returns this Id without adding it again.
                tia606BItems[i].Id = i;
            }
        }

        /// <summary>
        /// Removes every stored definition. Ids held by callers refer to positions that no longer
        /// exist until items are added again and ResetIds runs.
        /// </summary>
        public void Clear()
        {
            // Only the definition list is emptied. Variables, ClassToIdents, AllClasses and
            // AllIdentifiers stay as the constructor built them, and the shared tokens and legends
            // lists still hold the results of their last calls until those methods run again.
            // Definitions removed here keep the Id they last received, so passing one back to
            // AddTia606B returns that old Id without adding it, unless its Id is set to -1 first.
            tia606BItems.Clear();
        }

        /// <summary>
        /// Only items whose Id is -1 are candidates for adding. An item with any other Id is never
        /// added here, and its own Id is returned unchanged.
        /// </summary>
        public int AddTia606B(Tia606B tia606B)
        {
            // -1 marks a definition that has not been numbered yet.
            if (tia606B.Id == -1)
            {
                // Matches by reference, not by value, so a different object with identical content
                // is added as a second entry.
                foreach (var item in tia606BItems.Where(item => ReferenceEquals(tia606B, item)))
                {
                    // The stored object and the argument are the same object here, so this is the
                    // argument's own Id, which is -1 inside this branch.
                    return item.Id;
                }
                // The item is added with Id still -1. It receives a real Id only when ResetIds
                // runs.
                tia606BItems.Add(tia606B);
            }
            // For a newly added item this is -1, not its position in the list.
            return tia606B.Id;
        }

        /// <summary>
        /// Builds the legends of every stored definition in list order, one legend per number in
        /// each definition's range. The shared list returned by an earlier call is cleared first.
        /// </summary>
        public List<string> GetLegends()
        {
            // A caller that kept the list from an earlier GetLegends call sees it emptied here,
            // because it is the same object. If int.Parse or GetTokens throws part-way, the list
            // is left holding only the legends built before the failing definition.
            legends.Clear();
            // Definitions still at Id -1, added but not yet numbered by ResetIds, are included,
            // since the loop goes by list order and never reads Id. Nothing inside the loop
            // changes tia606BItems, so the enumeration is not disturbed by a change to the
            // collection. With no stored definitions the method returns an empty list.
            foreach (var item in tia606BItems)
            {
                // -1 in both bounds means "no range": the loop below then runs once with -1, which
                // produces one legend without a number.
                var rangeFrom = -1;
                // Both bounds are declared inside the loop, so each definition starts from -1 and
                // nothing carries over from the previous definition's range.
                var rangeTo = -1;
                // int.Parse throws FormatException for text that is not an integer, and
                // OverflowException for values outside the int range. Nothing here catches either,
                // so one bad definition stops the whole call.
                if (!string.IsNullOrEmpty(item.RangeFrom))
                    rangeFrom = int.Parse(item.RangeFrom);
                // int.Parse with its default style accepts surrounding white space and a leading
                // sign, so " 5 " gives 5 and "-2" gives -2. A string made only of spaces is not
                // caught by IsNullOrEmpty and reaches int.Parse, which throws FormatException.
                if (!string.IsNullOrEmpty(item.RangeTo))
                    rangeTo = int.Parse(item.RangeTo);

                // The bounds are inclusive. From "3" to "5" gives three legends numbered 03, 04
                // and 05. With only RangeFrom set, for example "3", the upper bound stays -1 and
                // the item produces no legend. With only RangeTo set, for example "2", the loop
                // runs from -1, giving one legend without a number followed by 00, 01 and 02. A
                // lower bound above the upper bound produces nothing.
                for (var j = rangeFrom; j <= rangeTo; j++)
                {
                    // Negative bounds are accepted: with RangeFrom "-3" and RangeTo "1", j runs
                    // -3, -2, -1, 0, 1, giving three legends without a number followed by ones
                    // numbered 00 and 01, because GetLegend skips the number for any negative
                    // value. GetLegend re-tokenizes the pattern on every pass, so a range from 0
                    // to 999 splits the same pattern 1000 times.
                    var labelFromAllItems = GetLegend(item, j);
                    // Legends are grouped by definition and, within each definition, ordered by
                    // rising number; the flat list carries no marker showing where one
                    // definition's legends end and the next one's begin.
                    legends.Add(labelFromAllItems);
                }
            }
            // This is the instance field itself, not a copy; GetLegendsForTia606B is the variant
            // that returns a fresh list.
            return legends;
        }

        /// <summary>
        /// Same range rules as GetLegends, but for a single definition and into a new list, so the
        /// result is not affected by later calls.
        /// </summary>
        public List<string> GetLegendsForTia606B(Tia606B tia606B)
        {
            // This local shadows the legends field, so the list returned by GetLegends is left as
            // it was. The definition does not need to be stored: any Tia606B works, whether or not
            // it was passed to AddTia606B. A null argument throws NullReferenceException when
            // RangeFrom is read.
            var legends = new List<string>();
            // With neither bound set, exactly one legend is produced, without a number.
            var rangeFrom = -1;
            // Keeping -1 here when RangeTo is empty means a definition with only RangeFrom set,
            // for example "4", gives an empty list, because 4 is already above -1.
            var rangeTo = -1;
            // Throws FormatException if the bound is not an integer.
            if (!string.IsNullOrEmpty(tia606B.RangeFrom))
                rangeFrom = int.Parse(tia606B.RangeFrom);
            // As in GetLegends, int.Parse also throws OverflowException for a number outside the
            // int range and accepts a leading sign, so "-1" as RangeTo behaves like an empty
            // RangeTo: with an empty RangeFrom the loop runs once with -1.
            if (!string.IsNullOrEmpty(tia606B.RangeTo))
                rangeTo = int.Parse(tia606B.RangeTo);

            // Inclusive on both ends. A reversed range gives an empty list.
            for (var j = rangeFrom; j <= rangeTo; j++)
            {
                // GetLegend still goes through GetTokens, so this call overwrites the shared token
                // list, and after the method returns that list holds the tokens of this
                // definition's pattern. For RangeFrom "8" and RangeTo "10" the three calls pass 8,
                // 9 and 10, producing 08, 09 and 10 wherever the pattern has an "xx" token without
                // a supplied value.
                var selectedLabel = GetLegend(tia606B, j);
                // Every number in the range adds one entry even when the pattern has no "xx"
                // token, or when "xx" has a supplied value; in those cases all entries are the
                // same text.
                legends.Add(selectedLabel);
            }

            // The caller owns this list, and later calls to any method here do not add to it or
            // clear it.
            return legends;
        }

        /// <summary>
        /// Looks the item up by list position, not by its Id property. The two agree only after
        /// ResetIds. Returns null when the position is out of range, including negative values.
        /// </summary>
        public Tia606B GetTia606B(int id)
        {
            // Where with an index counts positions from 0, and FirstOrDefault stops at the first
            // match, so the scan walks positions 0 to id; for an id at or past Count it walks the
            // whole list before returning null. Because lookup is by position, after Clear and new
            // additions an old id can return a different definition.
            return tia606BItems.Where((item, i) => i == id).FirstOrDefault();
        }

        /// <summary>
        /// Legend with no range number: an "xx" token without a supplied value contributes nothing.
        /// </summary>
        public string GetLegend(Tia606B tia606B)
        {
            // Gives the same text as one pass of GetLegends for a definition with neither bound
            // set. Like every GetLegend call, it refills the shared token list.
            return GetLegend(tia606B, -1);
        }

        /// <summary>
        /// Turns the definition's pattern into text one token at a time. A negative rangeNbr means
        /// no number is inserted.
        /// </summary>
        public string GetLegend(Tia606B tia606B, int rangeNbr)
        {
            // Placeholder keys of Variables without a supplied value add nothing, and any other
            // token goes through Extensions.Right with a count of 1. Trace for pattern "ssxx" with
            // Values holding only "ss" as "A" and rangeNbr 4: "ss" appends "A", "xx" has no value
            // and appends "04", giving "A04"; with rangeNbr -1 the result is "A". An empty pattern
            // gives no tokens and returns the empty string.
            var fullLegend = string.Empty;
            // GetTokens returns the shared token list. The foreach works on that list, so a nested
            // GetTokens call inside this loop would change it while it is being enumerated.
            foreach (var token in GetTokens(tia606B.Pattern))
            {
                // A supplied value wins over every other rule, including the range number for
                // "xx".
                if (tia606B.Values.ContainsKey(token))
                {
                    // Values are inserted as they are, with no padding or escaping.
                    fullLegend += tia606B.Values[token];
                }
                else if (token.Equals("xx"))
                {
                    // The range number is used only when "xx" has no supplied value. Zero counts
                    // as a real number.
                    if (rangeNbr >= 0)
                    {
                        // "D2" pads to at least two digits, so 7 becomes "07", while 123 stays
                        // "123".
                        var strRangeNbr = rangeNbr.ToString("D2");
                        // The number is appended where the "xx" token stands, so for pattern
                        // "yyxx" with "yy" supplied as "B" and rangeNbr 12, the result is "B12".
                        // The padding keeps numbers 0 to 99 at two characters, so legends for
                        // numbers 99 and 100 differ in length by one character.
                        fullLegend += strRangeNbr.Length < 2
                                          ? "0" + strRangeNbr
                                          : strRangeNbr;
                    }
                }
                else if (!Variables.ContainsKey(token))
                    fullLegend += Extensions.Right(token, 1);
            }
            // An empty or null value dictionary entry still yields a string. It is empty only if
            // every token was a placeholder without a value.
            return fullLegend;
        }

       
        /// <summary>
        /// Returns the list position of the first identifier record for which Record.Equals accepts
        /// the given text, or -1 if none does.
        /// </summary>
        public int GetIndexForIdentifer(string ident)
        {
            // The loop returns on its first match, so when several records match, the earliest
            // position wins.
            foreach (var identifier in AllIdentifiers.Where(identifier => identifier.Equals(ident)))
            {
                // IndexOf runs a second search through Record's equality. It returns the first
                // equal record, which is also the one found here.
                return AllIdentifiers.IndexOf(identifier);
            }
            // Reached when no record matches, including when AllIdentifiers is empty. A null
            // AllIdentifiers, possible because its setter is public, makes Where throw
            // ArgumentNullException before this line is reached.
            return -1;
        }
      #endregion
    }
}
