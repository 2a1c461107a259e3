/*
 * Keeps one static OptionsDictionary reference shared program-wide, null until something assigns
 * it.
 */
namespace LogicNP.CryptoLicensing.NetCore {
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal sealed class ViewToken {
		internal static OptionsDictionary namesCount;
	}
}
