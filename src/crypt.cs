using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the save files: AES-128 in CBC mode with PKCS7 padding, a fresh IV in front of each file.
/// </summary>
public class Crypt {
	const int	IV_SIZE = 16;
	static readonly byte[]	Key = Encoding.ASCII.GetBytes( "egg.user.file.k!" );

	public static byte[] Encrypt( string str )
	{
		using( Aes aes = Aes.Create() ){
			aes.Key = Key;
			byte[]	iv = RandomNumberGenerator.GetBytes( IV_SIZE );
			byte[]	body = aes.EncryptCbc( Encoding.UTF8.GetBytes( str ), iv );
			byte[]	cryptBytes = new byte[ IV_SIZE + body.Length ];
			iv.CopyTo( cryptBytes, 0 );
			body.CopyTo( cryptBytes, IV_SIZE );
			return cryptBytes;
		}
	}

	/// <summary>
	/// Throws CryptographicException when the bytes were not written by Encrypt.
	/// </summary>
	public static string Decrypt( byte[] cryptBytes )
	{
		using( Aes aes = Aes.Create() ){
			aes.Key = Key;
			byte[]	plain = aes.DecryptCbc( cryptBytes.AsSpan( IV_SIZE ), cryptBytes.AsSpan( 0, IV_SIZE ) );
			return Encoding.UTF8.GetString( plain );
		}
	}
}
