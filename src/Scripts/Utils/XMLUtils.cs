/*
 * Turns XML from a string or a file into an object of type T with XmlSerializer, and turns objects
 * back into XML strings. Reading uses shared reader settings that ignore DTDs and use no resolver.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
/// <summary>
/// Clase de utilidades para serializar y deserializar mensajes XML usadas por los bridges 
/// </summary>
public class XMLUtils 
{
	public static T ParseMessage<T>(string message) where T : class
    {
        StringReader stringReader = new StringReader(message);
        var serializer = new XmlSerializer(typeof(T));
        // The 'as' cast returns null if the deserialized object is not a T.
        var result = serializer.Deserialize(XmlReader.Create(stringReader, CreateSafeReaderSettings())) as T;
        stringReader.Close();
        return result;
    }
	public static T ParseMessageFromFile<T>(string path) where T : class
	{
		// FileMode.Open throws if the file does not exist.
		var fileStream = new FileStream(path, FileMode.Open);
		var serializer = new XmlSerializer(typeof(T));
		var componente = serializer.Deserialize(XmlReader.Create(fileStream, CreateSafeReaderSettings())) as T;
		fileStream.Close();
		return componente;
	}
	private static XmlReaderSettings CreateSafeReaderSettings()
	{
		var settings = new XmlReaderSettings();
		// With DTDs ignored and no resolver, DTD content is skipped and no external entities or
		// resources are fetched while reading.
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.XmlResolver = null;
		return settings;
	}
	public static string ConvertToString<T>(T message) where T: class
    {
        StringWriter sw = new StringWriter();
        var serializer = new XmlSerializer(typeof(T));
        serializer.Serialize(sw, message);
        string xml = sw.ToString();
		sw.Close();
		serializer = null;
        return xml;
    }
    public static string ConvertToString<T>(T message, System.Type[] extraTypes) where T : class
    {
        StringWriter sw = new StringWriter();
        // extraTypes lets the serializer write derived types stored in members that are declared
        // with a base type.
        var serializer = new XmlSerializer(typeof(T), extraTypes);
        serializer.Serialize(sw, message);
        string xml = sw.ToString();
        sw.Close();
        serializer = null;
        return xml;
    }
}
