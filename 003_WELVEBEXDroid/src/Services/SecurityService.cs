using System;
using System.Linq;
using System.Security.Cryptography;
using WELVEBEX.Services.Interfaces;

namespace WELVEBEX.Droid.Services
{
	/// <summary>
	/// AES-256 in CBC mode with PKCS7 padding. The key is the SHA-256 hash of the password; Enc puts a random
	/// 16-byte IV in front of the cipher text, and Dec takes it from there.
	/// </summary>
	public class SecurityService : ISecurityService
	{
		Aes aes;

		public void Init()
		{
			aes = Aes.Create();
		}

		public byte[] Enc(byte[] bytesToBeEnc, byte[] passwordX)
		{
			lock (aes)
			{
				aes.Key = SHA256.HashData(passwordX);
				aes.GenerateIV();
				using (var encryptor = aes.CreateEncryptor())
					return aes.IV.Concat(encryptor.TransformFinalBlock(bytesToBeEnc, 0, bytesToBeEnc.Length)).ToArray();
			}
		}

		public byte[] Dec(byte[] bytesToBeDecrypted, byte[] passwordX)
		{
			lock (aes)
			{
				aes.Key = SHA256.HashData(passwordX);
				aes.IV = bytesToBeDecrypted.Take(16).ToArray();
				using (var decryptor = aes.CreateDecryptor())
					return decryptor.TransformFinalBlock(bytesToBeDecrypted, 16, bytesToBeDecrypted.Length - 16);
			}
		}
	}
}
