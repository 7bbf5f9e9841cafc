/*
 * Keeps one PersistentUserData object in a binary file under Application.persistentDataPath. Save
 * serializes it, and Load reads it back through a binder that admits only that type. Clear and
 * Remove both delete the file.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class UserDataOnDevice : MonoBehaviour
{
	/// <summary>
	/// Any type name other than PersistentUserData's full name raises SerializationException, so
	/// Load cannot build other types from the file.
	/// </summary>
	private sealed class UserDataBinder : SerializationBinder
	{
		public override Type BindToType( string assemblyName, string typeName )
		{
			if( typeName == typeof( PersistentUserData ).FullName )
			{
				return typeof( PersistentUserData );
			}
			throw new SerializationException( "Unexpected type in user data: " + typeName );
		}
	}

	public static string GetUserDataFilePath()
	{
		return Application.persistentDataPath + "/userData.dat";
	}
	
	public static void Clear()
	{
		// File.Delete does not throw when the file is absent.
		File.Delete( GetUserDataFilePath() );
	}
	
	/// <summary>
	/// Returns null when no file exists; a corrupt file or unexpected type throws from Deserialize,
	/// and the stream is closed all the same.
	/// </summary>
	public static PersistentUserData Load()
	{
		string file_path = GetUserDataFilePath();
		if( !File.Exists( file_path ) )
		{
			return null;
		}
		
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new UserDataBinder();
		FileStream file = File.Open( file_path, FileMode.Open );
		PersistentUserData pu_data;
		try
		{
			pu_data = (PersistentUserData)bf.Deserialize(file);
		}
		finally
		{
			file.Close();
		}
		
		return pu_data;
	}
	
	public static bool Save( PersistentUserData pu_data )
	{
		string file_path = GetUserDataFilePath();
		// A null argument returns false before the file is opened, leaving any saved data as it
		// was.
		if( pu_data == null )
		{
            return false;
		}
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open( file_path, FileMode.OpenOrCreate );
		bf.Serialize( file, pu_data );
		file.Close();
		
		return true;
	}
	
	public static void Remove()
	{
		string file_path = GetUserDataFilePath();
		File.Delete( file_path );
	}
}
//данные пользователя которые записываются на девайс
[Serializable]
public class PersistentUserData
{
	/// <summary>
	/// BinaryFormatter stores fields by name, so renaming or retyping these fields can stop Load
	/// from reading existing files.
	/// </summary>
	public int user_id = 0;
	//общие данные о юзере
	public string identity_hash = string.Empty;
	public string fb_user_id = string.Empty;
	public string fb_user_name = string.Empty;
	public string display_name = string.Empty;
	public string model_name = string.Empty;
	public int balance = 0;
	public bool ads_is_disabled = false;
	//время создания аккаунта
	public int created_at = 0;
	public int updated_at = 0;
}
