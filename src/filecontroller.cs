/*
 * Stores objects as encrypted JSON in a data folder under Unity's persistent data path, using one
 * fixed user file and any number of numbered test files. Saving serializes with LitJson, encrypts
 * the string through Crypt and writes the bytes. Loading reverses that order: it reads the bytes,
 * decrypts them and deserializes them into T. The Is...File checks let callers test that a file
 * exists before loading, because Load reads it directly.
 */
using System.IO;
using LitJson;
using UnityEngine;

public class FileController {
	const string	Folder = "data";

	public FileController(){}

	public static T Load<T>() where T : class
	{
		string	path = Application.persistentDataPath + "/" + FileController.Folder + "/user";
		byte[]	cryptBytes = File.ReadAllBytes( path );
		string	jsonString = Crypt.Decrypt( cryptBytes );

		return JsonMapper.ToObject<T>( jsonString );
	}

	public static void Save<T>( T data ) where T : class
	{
		string	path = Application.persistentDataPath + "/" + FileController.Folder;
		// Only the save methods create the data folder, so a first save works on a fresh install;
		// the loaders make no such check.
		if( !Directory.Exists( path ) ){
			Directory.CreateDirectory( path );
		}

		path += "/user";
		string	jsonString = JsonMapper.ToJson( data );
		byte[]	cryptBytes = Crypt.Encrypt( jsonString );
		File.WriteAllBytes( path, cryptBytes );
	}

	public static bool IsUserFile()
	{
		string path = Application.persistentDataPath + "/" + FileController.Folder + "/user";
		if( File.Exists( path ) ){
            return true;
        }
		return false;
	}

	public static T LoadTest<T>( int nID ) where T : class
	{
		string	path = Application.persistentDataPath + "/" + FileController.Folder + "/test" + nID;
		byte[]	cryptBytes = File.ReadAllBytes( path );
		string	jsonString = Crypt.Decrypt( cryptBytes );

		return JsonMapper.ToObject<T>( jsonString );
	}

	public static void SaveTest<T>( int nID, T data ) where T : class
	{
		string	path = Application.persistentDataPath + "/" + FileController.Folder;
		if( !Directory.Exists( path ) ){
			Directory.CreateDirectory( path );
		}

		// Test files are named by appending the ID, so ID 3 is written to data/test3.
		path += "/test" + nID;
		string	jsonString = JsonMapper.ToJson( data );
		byte[]	cryptBytes = Crypt.Encrypt( jsonString );
		File.WriteAllBytes( path, cryptBytes );
	}

	public static void DeleteTest( int nID )
	{
		string path = Application.persistentDataPath + "/" + FileController.Folder + "/test" + nID;
		File.Delete( path );
	}

	public static bool IsTestFile(int nID)
	{
		string path = Application.persistentDataPath + "/" + FileController.Folder + "/test" + nID;
		if( File.Exists( path ) ){
			return true;
		}
		return false;
	}
}
