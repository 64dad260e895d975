using System.Runtime.CompilerServices;

// The tests reach the part's internal view models.
[assembly: InternalsVisibleTo("IXRIRIO.Tests")]
