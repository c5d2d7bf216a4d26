/*
 * Keeps configuration parameters both as an ordered list for XML serialization and as a dictionary
 * keyed by each parameter's key for lookup. The Parameters setter is the one place that rebuilds
 * the dictionary from the list, and AddParameter and RemoveParameter change the list and then go
 * through that setter so the two stay in step. In the editor, files are read and written as plain
 * XML. Elsewhere, loading reads the file through Encryption, and saving writes plain XML and then
 * passes that file to Encryption.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Linq;


namespace TellaDor.Configuration
{
    [Serializable]
    [XmlRootAttribute("ConfigurationParamDB")]
    public class ConfigurationParamDB
    {
        private List<ConfigurationParam> _parameters;
        /// <summary>
        /// Keyed by ConfigurationParam.key, so keys must be unique across the list.
        /// </summary>
        private Dictionary<string,ConfigurationParam> _parametersDictionary;

        public ConfigurationParamDB(){
            this._parameters = new List<ConfigurationParam>();
            this._parametersDictionary = new Dictionary<string,ConfigurationParam>();
        }

        /// <summary>
        /// Returns the stored instance itself, so changes the caller makes are seen by later
        /// lookups; a missing key gives null.
        /// </summary>
        public ConfigurationParam GetParamByID(string id){

            if(_parametersDictionary.ContainsKey(id)){
                return _parametersDictionary[id];
            }
            else{
                return null;
            }

        }

        /// <summary>
        /// Builds a new ConfigurationParam from the stored key, value, Title, Description and
        /// ClonedValues, so changing the returned object's fields leaves the stored one unchanged;
        /// a missing key gives null.
        /// </summary>
        public ConfigurationParam GetClonedParamByID(string id)
        {
            if (_parametersDictionary.ContainsKey(id))
            {
                ConfigurationParam clonedParam = new ConfigurationParam(_parametersDictionary[id].key, _parametersDictionary[id].value, _parametersDictionary[id].Title, _parametersDictionary[id].Description);
                clonedParam.Values = _parametersDictionary[id].ClonedValues;
                return clonedParam; 
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// XmlSerializer assigns the whole array through the setter when it deserializes, which is
        /// how a loaded file fills the dictionary; the getter returns a new array on each call, so
        /// editing that array does not change the list.
        /// </summary>
        [XmlArrayItem]
        [SerializeField]
        public ConfigurationParam[] Parameters {
            get { 
                return _parameters.ToArray();
            }

            set{
                _parameters = value.ToList();

                if(_parametersDictionary == null)
                    _parametersDictionary = new Dictionary<string,ConfigurationParam>();

                _parametersDictionary.Clear();

                foreach(ConfigurationParam param in _parameters){
                    // Dictionary.Add throws on a duplicate key, leaving the list already replaced
                    // and the dictionary only partly filled.
                    _parametersDictionary.Add(param.key,param);
                }

            }
        }

        public void AddParameter(ConfigurationParam p){
            _parameters.Add(p);
            // Reassigning the list to itself makes the setter rebuild the whole dictionary, so
            // each add costs time proportional to the parameter count.
            Parameters = _parameters.ToArray();
        }

        public void RemoveParameter(ConfigurationParam p){
            // If p is not in the list, Remove changes nothing, but the dictionary is still
            // rebuilt.
            _parameters.Remove(p);
            Parameters = _parameters.ToArray();
        }

        public static ConfigurationParamDB LoadConfigFile(string configFilePath){

            // DTDs are ignored and no resolver is set, so DTD declarations and external references
            // in the file are not processed or fetched.
            XmlReaderSettings readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

            if(Application.isEditor){
                FileStream fs = new FileStream(configFilePath, FileMode.Open);
                XmlSerializer custDeserializer = new XmlSerializer(typeof(ConfigurationParamDB));
                ConfigurationParamDB cocfg = (ConfigurationParamDB)custDeserializer.Deserialize(XmlReader.Create(fs, readerSettings));
                fs.Close();
                return cocfg;
            }
            else {
                // Outside the editor, the file is read through Encryption into an XML string,
                // which is then deserialized from memory.
                string xmlString = Encryption.ReadEncryptedFile_ToString(configFilePath);
                StringReader stringReader = new StringReader(xmlString);
                XmlSerializer custDeserializer = new XmlSerializer(typeof(ConfigurationParamDB));
                ConfigurationParamDB cocfg = (ConfigurationParamDB)custDeserializer.Deserialize(XmlReader.Create(stringReader, readerSettings));
                stringReader.Close();
                return cocfg;
            }
        }

        public static void SaveConfigFile(ConfigurationParamDB db, string configFilePath)
        {
            // FileMode.Create truncates an existing file or creates a new one.
            FileStream fs = new FileStream(configFilePath, FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(ConfigurationParamDB));
            serializer.Serialize(fs, db);
            fs.Flush();
            fs.Close();

            // The same path is passed as both arguments, so encryption works on the plain XML just
            // written; LoadConfigFile reads files outside the editor through Encryption in the
            // same way.
            if (!Application.isEditor)
                Encryption.CreateEncryptedFile(configFilePath, configFilePath);
        }
    }
}
