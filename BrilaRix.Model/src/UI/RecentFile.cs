/*
 * Represents a recently opened file by its full path, a display name cut to at most 45 characters
 * by ShortenPath, and its creation time. Equality, hashing and the == and != operators all compare
 * only Name and FullPath, so Created never affects them.
 */
using System;
using System.IO;

namespace BrilaRix.Model.UI
{
    public class RecentFile : IEquatable<RecentFile>
    {
        public RecentFile()
        {
        }

        public RecentFile(string fullPath)
        {
            // Name comes from fullPath, so two entries built from the same path compare equal even
            // when created at different times.
            Name = ShortenPath(fullPath, 45);
            FullPath = fullPath;
            Created = DateTime.Now;
        }

        public string Name { get; set; }

        public string FullPath { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// Takes path segments alternately from the front and the back until the next one would
        /// exceed maxLength, then puts the ellipsis between them. With a backslash separator,
        /// a\bb\cc\dd\ee.txt at maxLength 12 takes a\, then \ee.txt (2+7+3=12); bb\ would make 15,
        /// so the result is a\...\ee.txt.
        /// </summary>
        public static string ShortenPath(string path, int maxLength)
        {
            var ellipsis = "...";
            var dirSeparator = Path.DirectorySeparatorChar;
            var dirSeparatorStr = dirSeparator.ToString();

            if (path.Length <= maxLength)
                return path;

            if (maxLength <= ellipsis.Length) return ellipsis;

            var frontMode = true;

            var frontPath = "";
            var backPath = "";
            var frontPointer = 0;
            var backPointer = 0;

            var tokens = path.Split(dirSeparator);

            for (var i = 0; i < tokens.Length; i++)
            {
                if (frontMode)
                {
                    var next = tokens[frontPointer] + dirSeparator;
                    if (frontPath.Length + backPath.Length + next.Length + ellipsis.Length > maxLength) break;

                    frontPath += next;
                    // An empty token, as from a leading or doubled separator, adds only the
                    // separator, so the front side takes another turn.
                    if (next != dirSeparatorStr) frontMode = false;
                    frontPointer++;
                }
                else
                {
                    var next = tokens.Length - backPointer - 1;
                    var nextStr = dirSeparatorStr + tokens[next];
                    if (frontPath.Length + backPath.Length + nextStr.Length + ellipsis.Length > maxLength) break;

                    backPath = nextStr + backPath;
                    if (nextStr != dirSeparatorStr) frontMode = true;
                    backPointer++;
                }
            }

            // When no back segment fits, the tail of the last token is kept: verylongfilename.txt
            // at maxLength 10 becomes ...ame.txt.
            if (backPath == "")
            {
                backPath = tokens[tokens.Length - 1];
                backPath = backPath.Substring(backPath.Length + ellipsis.Length + frontPath.Length - maxLength,
                    maxLength - ellipsis.Length - frontPath.Length);
            }

            return frontPath + ellipsis + backPath;
        }

        private static bool EqualsInternal(RecentFile left, RecentFile right)
        {
            if (!Equals(left.Name, right.Name)) return false;
            if (!Equals(left.FullPath, right.FullPath)) return false;
            return true;
        }

        public virtual bool Equals(RecentFile other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return EqualsInternal(this, other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so an instance of a derived type never equals a
            // base instance here.
            if (GetType() != obj.GetType()) return false;
            return EqualsInternal(this, (RecentFile) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = Name == null ? 0 : Name.GetHashCode();
                // Null fields count as 0, and unchecked lets the multiplication wrap on overflow
                // instead of throwing.
                hash = hash * 397 ^ (FullPath == null ? 0 : FullPath.GetHashCode());
                return hash;
            }
        }

        public static bool operator ==(RecentFile left, RecentFile right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RecentFile left, RecentFile right)
        {
            return !Equals(left, right);
        }
    }
}
