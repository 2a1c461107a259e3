using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LogicNP.CryptoLicensing.Generator")]
[assembly: InternalsVisibleTo("App")]
[assembly: InternalsVisibleTo("Tests")]
