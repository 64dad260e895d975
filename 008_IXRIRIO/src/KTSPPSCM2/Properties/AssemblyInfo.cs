using System.Runtime.CompilerServices;

// The tests reach the internal item, driver and image classes.
[assembly: InternalsVisibleTo("IXRIRIO.Tests")]
