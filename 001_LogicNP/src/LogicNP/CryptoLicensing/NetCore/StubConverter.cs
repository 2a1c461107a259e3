/*
 * Holds one shared static Thread reference, which stays null until some code assigns it.
 */
namespace LogicNP.CryptoLicensing.NetCore {
    using System.Threading;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Converters;
    
    internal sealed class StubConverter {
        internal static System.Threading.Thread namesCount;
    }
}
