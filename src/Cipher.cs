/*
 * Encrypts and decrypts text with AES in CBC mode. The key is made once by hashing a fixed source
 * string with SHA-256 and is then kept. Each encryption draws a fresh IV and puts it in front of
 * the ciphertext before Base64 encoding, and decryption splits that same layout apart.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 通信の暗号化（サーバーと同じ鍵を使う対称暗号）
/// AES-256-CBC、PKCS7 パディング。送るたびに IV を作り、IV + 暗号文を Base64 にする。
/// UnityEngine に依存しない（サーバーのスタンドインにもリンクされる）。
/// </summary>
public static class Cipher
{
	/// <summary>鍵の元（通信の取り決め）</summary>
	private const string keySource = "sns04/acc/RJ256";

	private const int sizeIV = 16;

	private static byte[] key;

	private static byte[] Key
	{
		get
		{
			if (key == null)
			{
				key = SHA256.HashData(Encoding.UTF8.GetBytes(keySource));
			}
			return key;
		}
	}

	public static string EncryptRJ256(string text)
	{
		if (text == null)
		{
			return null;
		}
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			aes.GenerateIV();
			byte[] iv = aes.IV;
			byte[] enc = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7);
			// The layout is IV first, then ciphertext. For example, 5 bytes of UTF-8 text pad to
			// one 16-byte block, which gives 32 bytes in all and 44 Base64 characters.
			byte[] res = new byte[sizeIV + enc.Length];
			Buffer.BlockCopy(iv, 0, res, 0, sizeIV);
			Buffer.BlockCopy(enc, 0, res, sizeIV, enc.Length);
			return Convert.ToBase64String(res);
		}
	}

	/// <summary>復号（形式が違えば空文字列）</summary>
	public static string DecryptRJ256(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		try
		{
			byte[] data = Convert.FromBase64String(text.Trim());
			// Data no longer than the IV holds no ciphertext. Null, empty text, malformed Base64
			// and padding failures all return an empty string instead of throwing, while
			// encryption of null returns null.
			if (data.Length <= sizeIV)
			{
				return string.Empty;
			}
			byte[] iv = new byte[sizeIV];
			Buffer.BlockCopy(data, 0, iv, 0, sizeIV);
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				byte[] dec = aes.DecryptCbc(new ReadOnlySpan<byte>(data, sizeIV, data.Length - sizeIV), iv, PaddingMode.PKCS7);
				return Encoding.UTF8.GetString(dec);
			}
		}
		catch (FormatException)
		{
			return string.Empty;
		}
		catch (CryptographicException)
		{
			return string.Empty;
		}
	}
}
