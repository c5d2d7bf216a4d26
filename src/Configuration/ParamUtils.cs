using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

// The project's reader of Param files: <Root><Param key=".." value=".."><value>..</value></Param></Root>, the format
// the SaveConfigFile methods write with an XmlSerializer of Param[]. Keys map to their Param; a later key wins.
namespace TellaDor.Configuration
{
    public static class ParamUtils
    {
        public static Dictionary<string, Param> LoadParamFile(string path, string rootTag)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute() { ElementName = rootTag });
            XmlReaderSettings settings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

            Param[] loaded;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                loaded = (Param[])serializer.Deserialize(reader);
            }

            Dictionary<string, Param> result = new Dictionary<string, Param>(loaded == null ? 0 : loaded.Length);
            if (loaded != null)
            {
                foreach (Param param in loaded)
                {
                    if (param != null && param.key != null)
                        result[param.key] = param;
                }
            }
            return result;
        }
    }
}
