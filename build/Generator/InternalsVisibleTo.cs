using System.Runtime.CompilerServices;

// The program uses the generator's ErrorMessages, which are built here only.
[assembly: InternalsVisibleTo("App")]
[assembly: InternalsVisibleTo("Tests")]
