/*
 * Loads and saves the product's binding definitions as an XML document whose root element is
 * product, using XmlSerializer over a file path.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    [XmlRoot("product")]
    public class ProductConfiguration
    {
        /// <summary>
        /// Lists the four concrete binding types the serializer accepts as elements of the
        /// interface-typed array.
        /// </summary>
        [XmlArrayItem(Type = typeof(InterfaceToSinglePrefabBindingDefinition))]
        [XmlArrayItem(Type = typeof(InterfaceToSingleBindingDefinition))]
        [XmlArrayItem(Type = typeof(ToSinglePrefabBindingDefinition))]
        [XmlArrayItem(Type = typeof(ToSingleBindingDefinition))]
        public IBindingDefinition[] bindings;

        public static ProductConfiguration Load(string path)
        {            
            // FileMode.Open requires the file to exist, so a missing path throws
            // FileNotFoundException before any parsing.
            FileStream fs = new FileStream(path, FileMode.Open);
            XmlSerializer xSe = new XmlSerializer(typeof(ProductConfiguration));
            ProductConfiguration config = (ProductConfiguration)xSe.Deserialize(fs);
            fs.Close();
            return config;
        }

        public static void Save(string path, ProductConfiguration product)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ProductConfiguration));
            // StreamWriter creates the file or overwrites an existing one at that path.
            TextWriter textWriter = new StreamWriter(path);
            serializer.Serialize(textWriter, product);
            textWriter.Flush();
            textWriter.Close();
        }
    }
}
