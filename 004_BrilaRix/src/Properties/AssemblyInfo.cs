using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BrilaRix.Tests")]
