/*
 * Provides two separate ways of scrambling data: AES-128 in ECB mode with zero padding for byte
 * arrays, and a repeating-key XOR for strings that carries its result as Base64 text. It also
 * turns an MD5 digest into a lowercase hex string. The AES pair and the XOR pair are each other's
 * inverse when used with the same constants, and nothing else is shared between them.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class Crypt
{
	// Aes
	private const string	AesIV = "0000000000000000"; // ブロック長
	private const string	AesKey = "0000000000000000"; // 鍵
	//// Aes

	// Xor
	private static readonly byte[]	XKey = ( Resources.Load( "seed" ) as TextAsset ).bytes; // 鍵
	//// Xor

	private static System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

	/// <summary>
	/// The output length is the input length rounded up to a whole 16-byte block. For example, 20
	/// bytes of input produce 32 bytes, with zero bytes filling out the last block before
	/// encryption.
	/// </summary>
	public static byte[] EnCrypt(byte[] text)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Padding = PaddingMode.Zeros;
		aes.Mode = CipherMode.ECB;
		aes.Key = Encoding.UTF8.GetBytes( AesKey );
		ICryptoTransform encryptor = aes.CreateEncryptor();

		byte[] encrypted;
		MemoryStream mStream = new MemoryStream();
		CryptoStream ctStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write);
		byte[] p = text;
		ctStream.Write(p, 0, p.Length );
		// Flushing the final block writes the zero-padded last block; without this step a trailing
		// partial block would be missing from mStream.
		ctStream.FlushFinalBlock();
		encrypted = mStream.ToArray();
		return encrypted;
	}

	/// <summary>
	/// The result always has the ciphertext's length, so any zero bytes added as padding by EnCrypt
	/// stay at the end of the returned array.
	/// </summary>
	public static byte[] Decrypt(byte[] cryptText)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Padding = PaddingMode.Zeros;
		aes.Mode = CipherMode.ECB;
		aes.Key = Encoding.UTF8.GetBytes( AesKey );
		ICryptoTransform decryptor = aes.CreateDecryptor();

		byte[] c = cryptText;
		byte[] p = new byte[c.Length];
		MemoryStream mStream = new MemoryStream(c);
		CryptoStream ctStream = new CryptoStream(mStream, decryptor, CryptoStreamMode.Read);
		ctStream.Read( p, 0,  p.Length );
		return p;
	}

	/// <summary>
	/// Each UTF-8 byte is XORed with the key byte at the same position modulo the key length. With
	/// a 4-byte key, byte 5 uses XKey[1]. The bytes are then Base64-encoded so the result is plain
	/// text.
	/// </summary>
	public static string CryptTkd( string text )
	{
		byte[] sourceBytes = Encoding.UTF8.GetBytes( text );
		int sourceSize = sourceBytes.Length;
		int keySize = XKey.Length;
		for( int i=0; i<sourceSize; i++ )
		{
			sourceBytes[i] = (byte)( sourceBytes[i] ^ XKey[i % keySize] );
		}

		return Convert.ToBase64String( sourceBytes );
	}

	/// <summary>
	/// XOR undoes itself, so applying the same position-aligned key bytes to the Base64-decoded
	/// data restores the UTF-8 bytes that CryptTkd started from.
	/// </summary>
	public static string DecryptTkd( string cryptedText )
	{
		byte[] sourceBytes = Convert.FromBase64String( cryptedText );
		int sourceSize = sourceBytes.Length;
		int keySize = XKey.Length;
		for( int i=0; i<sourceSize; i++ )
		{
			sourceBytes[i] = (byte)( sourceBytes[i] ^ XKey[i % keySize] );
		}

		return Encoding.UTF8.GetString( sourceBytes );
	}

	/// <summary>
	/// The 16-byte digest becomes 32 lowercase hex characters, two per byte because of "x2". The
	/// static md5 instance is reused for every call.
	/// </summary>
	public static string CalcMD5( byte[] data )
	{
		data = md5.ComputeHash( data );

		StringBuilder sb = new StringBuilder();
		foreach ( byte b in data )
		{
			sb.Append( b.ToString( "x2" ) );
		}

		return sb.ToString();
	}
}
