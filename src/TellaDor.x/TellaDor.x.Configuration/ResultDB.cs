/*
 * Holds a list of ResultsParam entries that serializes as XML under the ResultsParamDB root,
 * together with a dictionary keyed by each entry's key for lookup. The Parameters setter,
 * AddParameter, RemoveParameter and LoadConfigFile each call Refresh to rebuild that dictionary,
 * so lookups see only what the last Refresh indexed. LoadConfigFile and SaveConfigFile use plain
 * XML files in the editor and go through Encryption otherwise.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Configuration
{
    [Serializable, XmlRoot("ResultsParamDB")]
    public class ResultDB
    {
        [XmlArrayItem, SerializeField]
        public List<ResultsParam> Parameters
        {
            get
            {
                return _parameters;
            }

            set
            {
                _parameters = value;
                Refresh();
            }
        }

        private List<ResultsParam> _parameters;

        /// <summary>
        /// Index rebuilt from _parameters by Refresh. Edits made directly to the list returned by
        /// Parameters are not seen here until Refresh runs.
        /// </summary>
        private Dictionary<String, ResultsParam> _parametersDictionary;
        
        public ResultDB()
        {
            _parameters = new List<ResultsParam>();
            _parametersDictionary = new Dictionary<string, ResultsParam>();
        }

        public ResultsParam GetParamByID(String id)
        {
            // Looks up by ResultsParam key and returns null rather than throwing for an unknown
            // id.
            if (_parametersDictionary.ContainsKey(id))
            {
                return _parametersDictionary[id];
            }
            else
            {
                return null;
            }
        }

        public void SaveOriginalValues()
        {
            foreach (var p in _parameters)
            {
                // Array.Clone makes a shallow copy, so reference-type elements are shared between
                // Values and OriginalValues.
                p.OriginalValues = (ResultsParamValue[])p.Values.Clone();
            }
        }

        public void GetAllLocalizedResultsParamValues(out Dictionary<String, ResultsParamValue> allParamValues, ILocalizationService localization)
        {
            allParamValues = new Dictionary<String, ResultsParamValue>();
            
            foreach (var kvPair in _parametersDictionary)
            {
                var values = kvPair.Value.Values;

                for(int i=0; i<values.Length; ++i)
                {
                    // Dictionary.Add throws ArgumentException if two values, even under different
                    // parameters, share the same ID.
                    allParamValues.Add(values[i].ID, values[i]);
                }
            }
        }

        public void Refresh()
        {
            if (_parametersDictionary == null)
                _parametersDictionary = new Dictionary<string, ResultsParam>();

            // The dictionary is cleared first, so a duplicate key in the list makes Add throw
            // ArgumentException and leaves the index only partly filled.
            _parametersDictionary.Clear();
            foreach (var p in _parameters)
            {
                _parametersDictionary.Add(p.key, p);
            }
        }

        public void AddParameter(ResultsParam p)
        {
            _parameters.Add(p);
            Refresh();
        }

        public void RemoveParameter(ResultsParam p)
        {
            _parameters.Remove(p);
            Refresh();
        }

        public static ResultDB LoadConfigFile(String configFilePath)
        {
            if (Application.isEditor)
            {
                var stream = new FileStream(configFilePath, FileMode.Open);
                var serializer = new XmlSerializer(typeof(ResultDB));
                var newconfig = (ResultDB)serializer.Deserialize(stream);
                // The explicit Refresh builds the lookup dictionary from the deserialized list
                // before the object is returned.
                newconfig.Refresh();
                stream.Close();

                return newconfig;
            }
            else
            {
                // Outside the editor the file is read through
                // Encryption.ReadEncryptedFile_ToString, matching what SaveConfigFile produces
                // there.
                var str = Encryption.ReadEncryptedFile_ToString(configFilePath);
                var reader = new StringReader(str);
                var serializer2 = new XmlSerializer(typeof(ResultDB));
                var newconfig2 = (ResultDB)serializer2.Deserialize(reader);
                newconfig2.Refresh();
                reader.Close();
            
                return newconfig2;
            }
        }

        public static void SaveConfigFile(ResultDB db, String configFilePath)
        {
            var stream = new FileStream(configFilePath, FileMode.Create);
            var serializer = new XmlSerializer(typeof(ResultDB));
            serializer.Serialize(stream, db);
            stream.Flush();
            stream.Close();
            // The plain XML is written and closed first. Outside the editor, the same path is then
            // passed to CreateEncryptedFile as both source and destination.
            if (!Application.isEditor)
                Encryption.CreateEncryptedFile(configFilePath, configFilePath);
            

        }
    }

   
}
