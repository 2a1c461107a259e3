using System.Runtime.InteropServices;

namespace LogicNP.CryptoLicensing
{
    internal static class StrongNameVerifier
    {
        [DllImport("mscoree.dll", CharSet = CharSet.Unicode, EntryPoint = "StrongNameSignatureVerificationEx")]
        internal static extern bool VerifySignature(string path, bool forceVerification, ref bool wasVerified);
    }
}
