/*
 * Encrypts and decrypts whole buffers with AES-128, deriving key and IV by PBKDF2 from a fixed
 * password and salt at 1000 iterations, so Encrypt and Decrypt invert each other.
 */
using System.Security.Cryptography;
using System.Text;

namespace PWAAT_bin_to_json;

public static class Cryptography
{
	private const string Password = "u8DurGE2";
	private const string Salt = "6BBGizHE";

	public static byte[] Decrypt(byte[] data)
	{
		byte[] saltBytes = Encoding.UTF8.GetBytes(Salt);
		using var key = new Rfc2898DeriveBytes(Password, saltBytes) { IterationCount = 1000 };
		using var aes = new RijndaelManaged
		{
			KeySize = 128,
			BlockSize = 128
		};

		// Key and IV come from one derived stream in this order, the first 16 bytes then the next
		// 16; reversing the two calls changes both.
		aes.Key = key.GetBytes(aes.KeySize / 8);
		aes.IV = key.GetBytes(aes.BlockSize / 8);
		using ICryptoTransform decryptor = aes.CreateDecryptor();
		return decryptor.TransformFinalBlock(data, 0, data.Length);
	}

	public static byte[] Encrypt(byte[] data)
	{
		byte[] saltBytes = Encoding.UTF8.GetBytes(Salt);
		using var key = new Rfc2898DeriveBytes(Password, saltBytes) { IterationCount = 1000 };
		using var aes = new RijndaelManaged
		{
			KeySize = 128,
			BlockSize = 128
		};

		aes.Key = key.GetBytes(aes.KeySize / 8);
		aes.IV = key.GetBytes(aes.BlockSize / 8);
		using ICryptoTransform encryptor = aes.CreateEncryptor();
		return encryptor.TransformFinalBlock(data, 0, data.Length);
	}
}
