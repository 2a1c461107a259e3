/*
 * Holds one shared static int array, null until some code assigns it.
 */
namespace LogicNP.CryptoLicensing.NetCore {
    internal sealed class WindowStream {
        internal static int[] namesCount;
    }
}
