using System;
using System.Security.Cryptography;

namespace LogicNP.CryptoLicensing
{
    // Hashes and RSA signatures of the license records. A key is an RSA key blob: the public
    // part (the validation key) checks a signature, the private part (the generator's) makes one.
    internal static class HashProvider
    {
        // algorithmId is a CryptoAPI ALG_ID: 0x8003 is MD5, 0x8004 SHA-1.
        internal static byte[] ComputeHash(byte[] data, uint algorithmId)
        {
            using (HashAlgorithm hash = algorithmId == 0x8003u ? (HashAlgorithm)MD5.Create() : SHA1.Create())
                return hash.ComputeHash(data);
        }

        // The signature of data made with a private key; as long as the key's modulus.
        internal static byte[] ComputeHash(byte[] privateKey, byte[] data)
        {
            using (RSACryptoServiceProvider rsa = CreateRsa(privateKey))
                return rsa.SignData(data, new SHA1CryptoServiceProvider());
        }

        internal static bool VerifyHash(byte[] key, byte[] data, byte[] signature)
        {
            using (RSACryptoServiceProvider rsa = CreateRsa(key))
                return rsa.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
        }

        // The length of the key's modulus in bytes, which is the length of its signatures.
        internal static int GetKeyLength(byte[] key)
        {
            using (RSACryptoServiceProvider rsa = CreateRsa(key))
                return rsa.KeySize / 8;
        }

        // A license record with its signature as one text.
        internal static string RawEncode(byte[] data, byte[] signature)
        {
            return Convert.ToBase64String(Base64Codec.ConcatByteArrays(new byte[][] { data, signature }));
        }

        // The same in base 32, in groups of groupSize characters joined by '-'.
        internal static string Encode32(byte[] data, byte[] signature, int groupSize, bool lowerCase)
        {
            string s = Base64Codec.BytesToBase32(Base64Codec.ConcatByteArrays(new byte[][] { data, signature }));
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i += groupSize)
            {
                if (i > 0)
                    sb.Append('-');
                sb.Append(s, i, Math.Min(groupSize, s.Length - i));
            }
            return lowerCase ? sb.ToString().ToLowerInvariant() : sb.ToString();
        }

        private static RSACryptoServiceProvider CreateRsa(byte[] key)
        {
            CspParameters cp = new CspParameters();
            cp.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cp);
            rsa.PersistKeyInCsp = false;
            rsa.ImportCspBlob(key);
            return rsa;
        }
    }

    // Encrypts the service parameters with a key derived from the license's key.
    internal static class SymmetricCipher
    {
        internal static byte[] Encrypt(byte[] data, byte[] key)
        {
            using (Aes aes = CreateAes(key))
            {
                aes.GenerateIV();
                using (ICryptoTransform t = aes.CreateEncryptor())
                    return Base64Codec.ConcatByteArrays(new byte[][] { aes.IV, t.TransformFinalBlock(data, 0, data.Length) });
            }
        }

        internal static byte[] Decrypt(byte[] data, byte[] key)
        {
            using (Aes aes = CreateAes(key))
            {
                byte[] iv, encrypted;
                Base64Codec.SplitByteArray(data, out iv, out encrypted, 16);
                aes.IV = iv;
                using (ICryptoTransform t = aes.CreateDecryptor())
                    return t.TransformFinalBlock(encrypted, 0, encrypted.Length);
            }
        }

        private static Aes CreateAes(byte[] key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(key);
            return aes;
        }
    }
}
