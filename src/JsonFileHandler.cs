/*
 * Stores one object per file as indented JSON under Application.persistentDataPath. ReadJsonFile
 * returns null when the file is absent; UpdateJsonFile creates the folder if needed and overwrites
 * the whole file.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Reads and writes one JSON file under Application.persistentDataPath.
/// </summary>
public class JsonFileHandler
{
	public static T ReadJsonFile<T>(string fileName) where T : class
	{
		string path = Path.Combine (Application.persistentDataPath, fileName);
		if (!File.Exists (path))
		{
			return null;
		}
		return JsonConvert.DeserializeObject<T> (File.ReadAllText (path));
	}

	public static void UpdateJsonFile<T>(string fileName, T data)
	{
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllText (Path.Combine (Application.persistentDataPath, fileName), JsonConvert.SerializeObject (data, Formatting.Indented));
	}
}
