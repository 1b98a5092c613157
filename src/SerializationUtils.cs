/*
 * Saves and loads game data as XML under a per-user directory, and helps custom serialization.
 * GetSaveDirectory gives the base path that DeleteFile, SaveXML and LoadXML put before a file
 * name. SaveXML writes through a DES CryptoStream, and LoadXML needs the same encryptionKey to
 * read the file back. AddDictionaryValue and GetValue are a matched pair that store a dictionary
 * as two parallel lists.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using ManagedSteam;

public class SerializationUtils
{
    /// <summary>
    /// With Steam running, saves go under LocalApplicationData/TypeRider/&lt;Steam ID&gt;/, so each
    /// Steam account gets its own directory, created on first use. Without Steam, Unity's
    /// persistentDataPath is used and is not created here.
    /// </summary>
    public static string GetSaveDirectory()
    {
        // Use a per-Steam-user directory when Steam is available
        if (Steam.Instance != null)
        {
            AppsGetCurrentBetaNameResult result = Steam.Instance.Apps.GetCurrentBetaName();
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/TypeRider/" + Steam.Instance.User.GetSteamID().AsUInt64 + "/";

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        return UnityEngine.Application.persistentDataPath + "/";
    }

    public static void DeleteFile(string file)
    {
        File.Delete(GetSaveDirectory() + file);
    }

    /// <summary>
    /// Add a dictionnary value to a SerializationInfo object.
    /// </summary>
    /// <typeparam name="T1">Key type.</typeparam>
    /// <typeparam name="T2">Value type.</typeparam>
    /// <param name="info">Serialization Info.</param>
    /// <param name="valueName">Dictionnary name.</param>
    /// <param name="dictionary">Dictionnary object.</param>
    public static void AddDictionaryValue<T1, T2>(SerializationInfo info, string valueName, Dictionary<T1, T2> dictionary)
    {
        // The dictionary becomes two lists filled in the same enumeration order, so index i of
        // keys matches index i of values. For valueName "scores" the entries are "scoresKeys" and
        // "scoresValues".
        List<T1> keys = new List<T1>();
        List<T2> values = new List<T2>();

        foreach (KeyValuePair<T1, T2> pair in dictionary)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }

        info.AddValue(valueName + "Keys", keys, typeof(List<T1>));
        info.AddValue(valueName + "Values", values, typeof(List<T2>));
    }

    /// <summary>
    /// Fetch a dictionnary value from a SerializationInfo object.
    /// </summary>
    /// <typeparam name="T1">Key type.</typeparam>
    /// <typeparam name="T2">Value type.</typeparam>
    /// <param name="info">Serialization Info.</param>
    /// <param name="valueName">Dictionnary name.</param>
    /// <returns>Dictionnary object.</returns>
    public static Dictionary<T1, T2> GetValue<T1, T2>(SerializationInfo info, string valueName)
    {
        // Reverses AddDictionaryValue for the same valueName and type arguments. Keys pair with
        // values by index, so both lists must have the same length, and a repeated key makes
        // Dictionary.Add throw.
        Dictionary<T1, T2> dictionary = new Dictionary<T1, T2>();

        List<T1> keys = (List<T1>)info.GetValue(valueName + "Keys", typeof(List<T1>));
        List<T2> values = (List<T2>)info.GetValue(valueName + "Values", typeof(List<T2>));

        for (int i = 0; i < keys.Count; ++i)
        {
            dictionary.Add(keys[i], values[i]);
        }

        return dictionary;
    }

    public static T LoadXMLData<T>(byte[] xmlData)
    {
        T outputObj;

        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            MemoryStream memoryStream = new MemoryStream(xmlData);

            outputObj = (T)serializer.Deserialize(memoryStream);
            memoryStream.Close();
        }
        catch (Exception e)
        {
            throw e;
        }

        return outputObj;
    }

	public static T LoadXMLData<T>(string xmlData)
	{
		T outputObj;
		
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			// The string is turned into UTF-8 bytes so that XmlSerializer can read it from a
			// stream.
			byte[] encodedString = Encoding.UTF8.GetBytes(xmlData);

			System.IO.Stream memoryStream = new MemoryStream(encodedString);
			memoryStream.Seek(0, SeekOrigin.Begin);


			UnityEngine.Debug.Log("Reading Data");


			outputObj = (T)serializer.Deserialize(memoryStream);


			memoryStream.Close();
		}
		catch (Exception e)
		{
			throw e;
		}
		
		return outputObj;
	}

    public static void SaveXML<T>(string filename, T obj, string encryptionKey = "ENCRYPTION_KEY")
    {
        var serializer = new XmlSerializer(typeof(T));

        // Encrypt
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        // The fixed ASCII bytes are the DES key and the ASCII bytes of encryptionKey are the IV,
        // so LoadXML must get the same encryptionKey to decrypt the file.
        ICryptoTransform desencrypt = des.CreateEncryptor(ASCIIEncoding.ASCII.GetBytes("CHANGEME"), ASCIIEncoding.ASCII.GetBytes(encryptionKey));

        // FileMode.Create replaces any existing save. The CryptoStream is disposed before the file
        // stream, which writes the final padded DES block before the file closes.
        using (var fs = File.Open(GetSaveDirectory() + filename, FileMode.Create))
        using (CryptoStream outputStream = new CryptoStream(fs, desencrypt, CryptoStreamMode.Write))
        {
            serializer.Serialize(outputStream, obj);
        }
    }

    public static T LoadXML<T>(string filename, string encryptionKey = "ENCRYPTION_KEY")
    {
        var serializer = new XmlSerializer(typeof(T));

        // Decrypt
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        ICryptoTransform desdecrypt = des.CreateDecryptor(ASCIIEncoding.ASCII.GetBytes("CHANGEME"), ASCIIEncoding.ASCII.GetBytes(encryptionKey));

        // FileMode.Open throws if no save exists, and decryption or XML errors also propagate, so
        // callers must handle a failed load.
        using (var fs = File.Open(GetSaveDirectory() + filename, FileMode.Open))
        using (CryptoStream cs = new CryptoStream(fs, desdecrypt, CryptoStreamMode.Read))
        {
            return (T)serializer.Deserialize(cs);
        }
    }
}
