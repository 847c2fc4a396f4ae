/*
 * Turns a label counter or date format string into SeriesPart items. The constructor runs two
 * passes over shared fields. SplitFormatString cuts the text into runs: repeats of one format
 * letter (# 0 y m d h n s), quoted literals, or other literal text. It also takes " +Y:n" style
 * modifiers as step sizes. ConvertToBrilaRixSeries walks those runs from last to first. It makes a
 * part for each format run, with start, step and end taken from the constructor arguments or the
 * current time, and attaches neighbouring literals as prefix or suffix. PartList exposes the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BrilaRix.Model.DocumentNs;

namespace BrilaRix.LMD.Objects
{
    public class LMDFormatString
    {
        /// <summary>
        /// True from an opening quote until its closing quote.
        /// </summary>
        bool inquote = false;
        /// <summary>
        /// Step sizes set by the +Y:/+M:/... modifiers. Without a modifier a date part has step 0,
        /// so its end equals its start.
        /// </summary>
        int yy, mm, dd, hh, nn, ss;
        int start, step, numberLabels;
        string formatString;
        /// <summary>
        /// Captured once, so every date part uses the same moment.
        /// </summary>
        DateTime now = DateTime.Now;
        public ObservableCollection<SeriesPart> PartList { get { return partList; } }
        List<string> formatParts = new List<string>();
        ObservableCollection<SeriesPart> partList = new ObservableCollection<SeriesPart>();
        string currentPart = "";
        /// <summary>
        /// Counts down from the number of runs, so the first part created (the rightmost) gets the
        /// highest priority.
        /// </summary>
        int priority = 0;
        /// <summary>
        /// A literal met before any part in the reverse walk, which means text that follows a
        /// format run. It becomes the suffix of the next part created.
        /// </summary>
        string lastSuffix = null;

        SeriesPart part;
        public LMDFormatString(string str, int start, int step, int numberLabels)
        {
            this.start = start;
            this.step = step;
            this.numberLabels = numberLabels;
            this.formatString = str;
            SplitFormatString();
            ConvertToBrilaRixSeries();
        }

        /// <summary>
        /// True when the run being built starts with a format character.
        /// </summary>
        private bool InFormat { get { return currentPart.Length == 0 ? false : "#ymdhns0".Contains(currentPart[0]); } }
        private void ConvertToBrilaRixSeries()
        {
            // Reversing makes the walk go right to left. Parts are inserted at index 0, so
            // PartList ends up in text order.
            formatParts.Reverse();
            priority = formatParts.Count;
            foreach (string f in formatParts)
            {
                // Runs of mixed characters are literals. A run of one repeated character enters
                // the switch, and a non-format character falls to default as a literal.
                if (IfAll(f, f[0]))
                {
                    switch (f[0])
                    {
                        case '#':
                            CreateHash(f);
                            break;
                        case 'y':
                            CreateYear(f);
                            break;
                        case 'm':
                            CreateMonth(f);
                            break;
                        case 'd':
                            CreateDay(f);
                            break;
                        case 'h':
                            CreateHour(f);
                            break;
                        case 'n':
                            CreateMinute(f);
                            break;
                        case 's':
                            CreateSecond(f);
                            break;
                        case '0':
                            CreateZero(f);
                            break;
                        default:
                            // Example "A###B": runs reversed are "B", "###", "A". "B" becomes
                            // lastSuffix, "###" becomes a part with suffix B, and "A" becomes its
                            // prefix, which commits the part.
                            if (part == null)
                                lastSuffix = f;
                            else
                            {
                                part.Prefix = f;
                                partList.Insert(0, part);
                                part = null;
                            }
                            break;
                    }
                }
                else
                {
                    if (part == null)
                        lastSuffix = f;
                    else
                    {
                        part.Prefix = f;
                        partList.Insert(0, part);
                        part = null;
                    }
                }
            }
            // Commits a leftmost part that has no literal before it.
            if (part != null)
                partList.Insert(0, part);
        }
        private void SplitFormatString()
        {
            for (int i = 0; i < formatString.Length; i++)
            {
                char c = formatString[i];

                if (inquote == false)
                {
                    switch (c)
                    {
                        case '#':
                        case '0':
                        case 'd':
                        case 'h':
                        case 'm':
                        case 'n':
                        case 's':
                        case 'y':
                            // A different format letter, or a pending literal, closes the current
                            // run. The same letter extends it, so "yyyy" stays one run.
                            if (currentPart.Length > 0 && currentPart[0] != c)
                            {
                                formatParts.Add(currentPart);
                                currentPart = "";
                            }
                            currentPart += c.ToString();
                            break;
                        default:
                            // A space followed by "+Y:", "+M:", "+D:", "+H:", "+N:" or "+S:" and
                            // digits sets that step. Example " +D:7": GetNumber returns 1, i moves
                            // by 1+3 onto the '7', and the loop's increment passes it. The whole
                            // modifier is consumed and adds no run.
                            if (c == ' ')
                            {
                                /* Parse special +Y:000 modifiers */
                                bool special=false;
                                // Needs at least three characters after the space. Otherwise the
                                // empty string matches no case.
                                switch (i + 4 <= formatString.Length ? formatString.Substring(i+1,3) : "")
                                {
                                    case "+Y:":
                                        i += GetNumber(formatString, i + 4, out yy);
                                        special = true;
                                        break;
                                    case "+M:":
                                        i += GetNumber(formatString, i + 4, out mm);
                                        special = true;
                                        break;
                                    case "+D:":
                                        i += GetNumber(formatString, i + 4, out dd);
                                        special = true;
                                        break;
                                    case "+H:":
                                        i += GetNumber(formatString, i + 4, out hh);
                                        special = true;
                                        break;
                                    case "+N:":
                                        i += GetNumber(formatString, i + 4, out nn);
                                        special = true;
                                        break;
                                    case "+S:":
                                        i += GetNumber(formatString, i + 4, out ss);
                                        special = true;
                                        break;
                                }
                                if (special)
                                { 
                                    i += 3;
                                    break;
                                }
                            }
                            /* Handle quoted string */
                            if (c == '\"' && (i + 1 == formatString.Length || formatString[i + 1] != '\"'))
                            {
                                if (InFormat)
                                {
                                    formatParts.Add(currentPart);
                                    currentPart = "";
                                }
                                inquote = true;
                                break;
                            }
                            // Any other character ends a format run and joins adjacent literal
                            // characters in one run.
                            if (InFormat)
                            {
                                formatParts.Add(currentPart);
                                currentPart = "";
                            }
                            currentPart += c.ToString();
                            break;
                    }
                }
                else
                {
                    if (c == '\"')
                    {
                        // Inside quotes a doubled quote stands for one quote character, and both
                        // characters are consumed.
                        if (i + 1 != formatString.Length && formatString[i + 1] == '\"')
                        {
                            currentPart += "\"";
                            i += 1;
                        }
                        else
                        {
                            // A closing quote always emits the quoted run and leaves quote mode.
                            formatParts.Add(currentPart);
                            currentPart = "";
                            inquote = false;
                        }
                    }
                    else
                    {
                        currentPart += c.ToString();
                    }
                }
            }
            // Emits the last run, which has not yet been closed.
            if (currentPart.Length > 0)
                formatParts.Add(currentPart);
        }


        private bool IfAll(string s, char c)
        {
            foreach (char ch in s) if (ch != c) return false;
            return true;
        }

        /// <summary>
        /// Reads decimal digits from index x and returns how many it consumed. Example: "12a" gives
        /// value 12 and returns 2. With no digits it gives value 0 and returns 0.
        /// </summary>
        private int GetNumber(string str, int x, out int value)
        {
            value = 0;
            int length = 0;
            for (; x < str.Length; x++)
            {
                if (str[x] < '0' || str[x] > '9')
                    break;
                value = value * 10 + (str[x] - '0');
                length++;
            }
            return length;
        }

        /// <summary>
        /// Commits any pending part, which then has no prefix. It then starts an ascending decimal
        /// number part with the next priority and takes over a waiting suffix.
        /// </summary>
        private void GetPart()
        {
            if (part != null)
                partList.Insert(0, part);
            part = new SeriesPart();
            part.Asc = true;
            part.Priority = priority--; ;
            part.Type = SeriesType.DECIMAL;
            part.Number = true;
            if (lastSuffix != null)
            {
                part.Suffix = lastSuffix;
                lastSuffix = null;
            }
        }
        /// <summary>
        /// The length of the run is ignored. The end is start + (numberLabels-1)*step; for example
        /// start 5, step 2 and 4 labels give end 11.
        /// </summary>
        private void CreateHash(string str)
        {
            GetPart();
            part.Start = start.ToString();
            part.Step = step;
            part.End = ((numberLabels - 1) * step + start).ToString();
        }
        /// <summary>
        /// A two-character run gives a two-digit year. For a year C*100+r, start becomes r and end
        /// becomes r + yy*(numberLabels-1), because the century is taken off the end.
        /// </summary>
        private void CreateYear(string str)
        {
            GetPart();
            int tempStart = now.Year;
            int tempEnd = now.Year + (yy * (numberLabels - 1));
            if (str.Length == 2)
            {
                tempEnd -= tempStart - tempStart % 100;
                tempStart %= 100;
            }
            part.Start = tempStart.ToString();
            part.Step = yy;
            part.End = (tempEnd).ToString();
        }
        /// <summary>
        /// The end is plain addition with no wrap at 12. For example, month 11, step 1 and 4 labels
        /// give end 14. The day, hour, minute and second methods below follow the same pattern with
        /// their own step.
        /// </summary>
        private void CreateMonth(string str)
        {
            GetPart();
            int tempStart = now.Month;
            int tempEnd = now.Month + (mm * (numberLabels - 1));
            part.Start = tempStart.ToString();
            part.Step = mm;
            part.End = (tempEnd).ToString();

        }
        private void CreateDay(string str)
        {
            GetPart();
            int tempStart = now.Day;
            int tempEnd = now.Day + (dd * (numberLabels - 1));
            part.Start = tempStart.ToString();
            part.Step = dd;
            part.End = (tempEnd).ToString();
        }
        private void CreateHour(string str)
        {
            GetPart();
            int tempStart = now.Hour;
            int tempEnd = now.Hour + (hh * (numberLabels - 1));
            part.Start = tempStart.ToString();
            part.Step = hh;
            part.End = (tempEnd).ToString();
        }
        private void CreateMinute(string str)
        {
            GetPart();
            int tempStart = now.Minute;
            int tempEnd = now.Minute + (nn * (numberLabels - 1));
            part.Start = tempStart.ToString();
            part.Step = nn;
            part.End = (tempEnd).ToString();

        }
        private void CreateSecond(string str)
        {
            GetPart();
            int tempStart = now.Second;
            int tempEnd = now.Second + (ss * (numberLabels - 1));
            part.Start = tempStart.ToString();
            part.Step = ss;
            part.End = (tempEnd).ToString();
        }
        /// <summary>
        /// Builds the same numeric range as CreateHash.
        /// </summary>
        private void CreateZero(string str)
        {
            GetPart();
            part.Start = start.ToString();
            part.Step = step;
            part.End = ((numberLabels - 1) * step + start).ToString();
        }
    }
}
