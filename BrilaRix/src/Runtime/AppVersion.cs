using System;

namespace BrilaRix.Runtime
{
    /// <summary>
    /// A program version as "major.minor[.build[.revision]]", compared part by part; a project
    /// file carries the version of the program that saved it.
    /// </summary>
    public class AppVersion : IComparable<AppVersion>
    {
        private readonly Version _version;

        public AppVersion(string version)
        {
            _version = new Version(version);
        }

        public int CompareTo(AppVersion other)
        {
            return _version.CompareTo(other._version);
        }

        public override string ToString()
        {
            return _version.ToString();
        }
    }
}
