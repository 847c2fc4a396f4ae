using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BrilaRix.Tests")]
[assembly: InternalsVisibleTo("DbBootstrap.Tests")]
