/*
 * Saves and loads objects of any XmlSerializer-compatible type as XML, either from a file path or
 * from a TextAsset under a Resources folder. Each reader returns false with the default value when
 * its source is missing and true after it deserializes.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class FileUtilities {
	public static bool XmlWriter<T>(string absolutePath, T obj){
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		// File.Create replaces any existing file at this path.
		FileStream stream = File.Create(absolutePath);
		serializer.Serialize(stream, obj);
		stream.Close();
		// Returns true whenever it finishes. Serializer or IO failures come out as exceptions, not
		// as false.
		return true;
	}

	public static bool XmlReader<T>(string absolutePath, out T obj){
		if(File.Exists(absolutePath)){
			FileStream stream = File.Open(absolutePath, FileMode.Open);
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
			// A null XmlResolver keeps the reader from fetching external entities or DTDs
			// referenced by the file.
			settings.XmlResolver = null;
			obj = (T)serializer.Deserialize(System.Xml.XmlReader.Create(stream, settings));
			stream.Close();
			return true;
		}
		obj = default(T);
		return false;
	}

	/// <summary>
	/// resourcePath is relative to a Resources folder and has no file extension, as Resources.Load
	/// expects.
	/// </summary>
	public static bool XmlResourceReader<T>(string resourcePath, out T obj){
		TextAsset myFile = null;
		//readin from resources in the resources folder
		myFile = (TextAsset)Resources.Load(resourcePath, typeof(TextAsset));
		//check if found
		if(myFile != null){
			TextReader textReader = new StringReader (myFile.text);
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
			settings.XmlResolver = null;
			obj = (T)serializer.Deserialize(System.Xml.XmlReader.Create(textReader, settings));
			return true;
		}
		obj = default(T);
		return false;
	}
}
