using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// A named RSA key pair that signs license codes.
	/// </summary>
	[ComVisible(false)]
	public class RSAKey
	{
		private RSACryptoServiceProvider rsa;

		internal RSAKey(int strength, string name)
		{
			rsa = new RSACryptoServiceProvider(strength);
			rsa.PersistKeyInCsp = false;
			Name = name;
		}

		/// <summary>
		/// A key pair read back from its private CSP blob (PrivateKey).
		/// </summary>
		internal RSAKey(string name, string privateKey)
		{
			rsa = new RSACryptoServiceProvider();
			rsa.PersistKeyInCsp = false;
			rsa.ImportCspBlob(Convert.FromBase64String(privateKey));
			Name = name;
		}

		public string Name { get; set; }

		/// <summary>
		/// Key length in bits.
		/// </summary>
		public int Strength
		{
			get { return rsa.KeySize; }
		}

		/// <summary>
		/// The public key as a Base64 CSP blob: the validation key of the codes this key signs.
		/// </summary>
		internal string PublicKey
		{
			get { return Convert.ToBase64String(rsa.ExportCspBlob(false)); }
		}

		/// <summary>
		/// The whole key pair as a Base64 CSP blob.
		/// </summary>
		internal string PrivateKey
		{
			get { return Convert.ToBase64String(rsa.ExportCspBlob(true)); }
		}
	}

	/// <summary>
	/// The key pairs of a generator; one of them is active (CryptoLicenseGenerator.ActiveKeyIndex).
	/// </summary>
	[ComVisible(false)]
	public class RSAKeyList : IEnumerable
	{
		private List<RSAKey> keys = new List<RSAKey>();
		private CryptoLicenseGenerator generator;

		internal RSAKeyList(CryptoLicenseGenerator generator)
		{
			this.generator = generator;
		}

		public int Count
		{
			get { return keys.Count; }
		}

		public RSAKey this[int index]
		{
			get { return keys[index]; }
		}

		public int IndexOf(RSAKey key)
		{
			return keys.IndexOf(key);
		}

		/// <summary>
		/// Makes a new key pair of strength bits: 384 to 3072 and a multiple of 8, and no more
		/// than 384 where the edition restricts key length.
		/// </summary>
		public RSAKey Add(int strength, string name)
		{
			if (strength < 384 || strength > 3072 || strength % 8 != 0)
				throw new ArgumentException(App.ErrorMessages.KeyStrengthInvalid);
			CheckEditionKeyLength(strength);
			RSAKey key = new RSAKey(strength, name);
			keys.Add(key);
			return key;
		}

		/// <summary>
		/// Adds a key pair read from a project file, within the edition's key length.
		/// </summary>
		internal void Add(RSAKey key)
		{
			CheckEditionKeyLength(key.Strength);
			keys.Add(key);
		}

		private static void CheckEditionKeyLength(int strength)
		{
			if (strength > 384 && CryptoLicenseGenerator.IsKeyLengthRestricted())
				throw new ArgumentException(App.ErrorMessages.EvaluationKeySizeLimit);
		}

		/// <summary>
		/// Removes a key pair; the last one cannot be removed. The active index keeps pointing at
		/// the same key, or at its neighbour when the active key itself goes.
		/// </summary>
		public void Remove(RSAKey key)
		{
			int index = keys.IndexOf(key);
			if (index < 0)
				return;
			if (keys.Count == 1)
				throw new InvalidOperationException(App.ErrorMessages.ProjectNeedsKey);
			keys.RemoveAt(index);
			if (generator.ActiveKeyIndex > index || generator.ActiveKeyIndex == keys.Count)
				generator.ActiveKeyIndex--;
		}

		public IEnumerator GetEnumerator()
		{
			return keys.GetEnumerator();
		}
	}
}
