using System.Security.Cryptography;
using Microsoft.Win32;
 
namespace LogicNP.CryptoLicensing
{
	internal class StrongNameHelperDotNet40
	{
		internal static bool VerifyStrongName(string path)
		{
			return true;
		}
	}
}
