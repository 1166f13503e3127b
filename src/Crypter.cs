using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

/// <summary>
/// AES for the files StorageUtility saves: the object as JSON (public fields), encrypted with
/// AES-256-CBC (PKCS7), written as Base64. The AES key is the SHA-256 of the key text; the IV is
/// the password that StorageUtility saves in front of the data. Decrypting with another key
/// throws, so such a file does not load.
/// </summary>
public static class Crypter
{
	/// <summary>Length of a password from CreatePassword: the 16 bytes of one AES block.</summary>
	public const int CRYPT_AES_KEY_LENGTH = 16;

	private const string PASSWORD_CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// A random password of letters and digits.
	/// </summary>
	public static string CreatePassword(int length)
	{
		return RandomNumberGenerator.GetString(PASSWORD_CHARS, length);
	}

	/// <summary>
	/// Encrypts obj as JSON with key and password (CRYPT_AES_KEY_LENGTH characters) into Base64.
	/// </summary>
	public static void EncryptAes<T>(string key, T obj, string password, out string encrypted)
	{
		byte[] json = JsonSerializer.SerializeToUtf8Bytes(obj, s_JsonOptions);
		using (Aes aes = CreateAes(key))
		{
			encrypted = Convert.ToBase64String(aes.EncryptCbc(json, Encoding.UTF8.GetBytes(password)));
		}
	}

	/// <summary>
	/// Decrypts what EncryptAes made back into an object; throws when key or password differ.
	/// </summary>
	public static void DecryptAes<T>(string key, string encrypted, string password, out T obj)
	{
		using (Aes aes = CreateAes(key))
		{
			byte[] json = aes.DecryptCbc(Convert.FromBase64String(encrypted), Encoding.UTF8.GetBytes(password));
			obj = JsonSerializer.Deserialize<T>(json, s_JsonOptions);
		}
	}

	private static Aes CreateAes(string key)
	{
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		return aes;
	}
}
