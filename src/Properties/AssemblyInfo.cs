using System.Runtime.CompilerServices;

// the server's start calls SolvoVio.PublishServer/Shutdown, which the native server once called
[assembly: InternalsVisibleTo("Brabetra.Server")]
[assembly: InternalsVisibleTo("Brabetra.Tests")]
