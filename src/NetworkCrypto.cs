/*
 * Produces the check value for the network layer. Hash_SHA256 gives a lowercase hex digest, and
 * EncryptRJ256 encrypts text with AES in CBC mode under the static key and a fixed IV, returning
 * Base64. prm_key must be set before encrypting.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class NetworkCrypto
{
	private const string prm_iv = "IV_PLACEHOLDER_0";

	public static string prm_key = string.Empty;
	public static int player_id = 0;

	public static string EncryptRJ256(string prm_text_to_encrypt)
	{
		RijndaelManaged myRijndael = new RijndaelManaged();
		myRijndael.Padding       = PaddingMode.PKCS7;
		myRijndael.Mode          = CipherMode.CBC;
		myRijndael.KeySize       = 256;
		myRijndael.BlockSize     = 128;

		byte[] encrypted = null;
		byte[] encrypted2 = null;
		byte[] key      = new byte[0];
		byte[] IV       = new byte[0];

		key = Encoding.UTF8.GetBytes(prm_key);
		IV  = Encoding.UTF8.GetBytes(prm_iv);

		ICryptoTransform encryptor=myRijndael.CreateEncryptor(key,IV);

		MemoryStream msEncrypt=new MemoryStream();
		CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor,
			CryptoStreamMode.Write);

		encrypted2 = Encoding.UTF8.GetBytes(prm_text_to_encrypt);
		// The input is zero-filled up to a multiple of 16 bytes before PKCS7 adds its own padding,
		// so a 64-byte hex digest stays 64 bytes and encrypts to 80.
		PadToMultipleOf(ref encrypted2, 16);
		csEncrypt.Write(encrypted2,0,encrypted2.Length);
		csEncrypt.FlushFinalBlock();

		encrypted=msEncrypt.ToArray();

		return (Convert.ToBase64String(encrypted));
	}

	private static void PadToMultipleOf(ref byte[] src, int pad)
	{
		// Rounds up: 20 bytes become 32, while 16 and 0 stay unchanged.
		int len = (src.Length + pad - 1) / pad * pad;
		Array.Resize(ref src, len);
	}

	public static string Hash_SHA256(string input)
	{
		using( SHA256 Sha256 = new SHA256CryptoServiceProvider() )
		{
			byte[]       HashValue = Sha256.ComputeHash(Encoding.UTF8.GetBytes(input));
			StringBuilder sb = new StringBuilder(HashValue.Length * 2);
			foreach(byte b in HashValue){ sb.Append(b.ToString("x2")); }
			return (sb.ToString());
		}
	}
}
