/*
 * Defines validation key options as distinct bit values, so they combine bitwise.
 */
namespace LogicNP.CryptoLicensing
{
    internal enum ValidationKeyFlags
    { 
        PrivateKey		 = 0x1,
	    AllowInDotNet	 = 0x2,
	    AllowInActiveX	 = 0x4,
	    AllowInMFC		 = 0x8,
    }
}
