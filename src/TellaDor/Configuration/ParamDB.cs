/*
 * Holds exercise parameters and their categories, read from and written to XML with XmlSerializer.
 * Parameters are kept in a list and also in a lookup dictionary keyed by both key and alias. The
 * Parameters setter rebuilds that dictionary, so AddParameter and RemoveParameter pass every
 * change back through it. Lookups return either the stored object or a copy built field by field.
 * Loading reads plain XML in the editor and goes through the Encryption service elsewhere. Saving
 * always writes plain XML first and then, outside the editor, encrypts that file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using TellaDor.Exceptions;
using TellaDor.Services;
using System.Linq;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Object that represents a parameter list
    /// </summary>
    [Serializable]
    [XmlRoot("ExerciseParamDB")]
    public class ParamDB
    {
        // Lista de parámetros
        private List<ExerciseParam> _parameters;
        private List<ParamCategory> _categories;
        /// <summary>
        /// Each parameter appears here under its key and, if it has one, also under its alias. Both
        /// entries point to the same object.
        /// </summary>
        private Dictionary<string, ExerciseParam> _parametersDictionary;

        /// <summary>
        /// Constructor por defecto del fichero XML.
        /// </summary>
        public ParamDB()
        {
            _parameters = new List<ExerciseParam>();
            _categories = new List<ParamCategory>();
            _parametersDictionary = new Dictionary<string, ExerciseParam>();
        }


        /// <summary>
        /// Returns the Exercise Param registered under the given key or alias
        /// </summary>
        /// <param name="id">Configuration or Result parameter key id</param>
        /// <returns></returns>
        public ExerciseParam GetParamByID(string id)
        {
            // Accepts either a key or an alias. An unknown id returns null rather than throwing.
            if (_parametersDictionary.ContainsKey(id))
            {
                return _parametersDictionary[id];
            }
            return null;
        }


        /// <summary>
        /// Returns a cloned Exercise Param
        /// </summary>
        /// <param name="id">ID of the Exercise Param</param>
        /// <returns>Exercise Param</returns>
        public ExerciseParam GetClonedParamByID(string id)
        {
            if (_parametersDictionary.ContainsKey(id))
            {
                // Key, value, title, description, category and alias are copied over. Values come
                // from ClonedValues, so the copy's value list is separate from the stored
                // parameter's list.
                ExerciseParam p = new ExerciseParam(_parametersDictionary[id].key, _parametersDictionary[id].value, _parametersDictionary[id].Title, _parametersDictionary[id].Description);
                p.Category = _parametersDictionary[id].Category;
                p.Alias = _parametersDictionary[id].Alias;                
                p.Values = _parametersDictionary[id].ClonedValues;
                return p;
            }
            return null;
        }


        /// <summary>
        /// Get/Set Parameter list.
        /// </summary>
        [SerializeField]
        [XmlArrayItem]
        public ExerciseParam[] Parameters
        {
            get
            {
                // Returns a new array on each call, so changing the array does not change the
                // stored list.
                return _parameters.ToArray();
            }
            set
            {
                // Rebuilds the whole lookup from scratch. If two parameters share a key, the first
                // one keeps it. An alias always overwrites, even another parameter's key. Example:
                // A has key "x"; B has key "y" and alias "x". The loop adds "x"→A, then "y"→B,
                // then replaces "x" with B.
                _parameters = value.ToList();
                if (_parametersDictionary == null)
                    _parametersDictionary = new Dictionary<string, ExerciseParam>();
                _parametersDictionary.Clear();
                foreach (ExerciseParam param in _parameters)
                {
                    if (!_parametersDictionary.ContainsKey(param.key)){
                        _parametersDictionary.Add(param.key, param);
                    }
                    if (!string.IsNullOrEmpty(param.Alias))
                    {
                        if (_parametersDictionary.ContainsKey(param.Alias))
                            _parametersDictionary[param.Alias] = param;
                        else
                            _parametersDictionary.Add(param.Alias, param);
                    }
                }
            }
        }

        [SerializeField]
        [XmlArrayItem]
        public List<ParamCategory> Categories
        {
            get
            {
                return _categories;
            }
            set
            {
                // Keeps a copy of the list that was passed in, not the caller's own list.
                _categories = value.ToList();
            }
        }

        [XmlIgnore]
        public string[] StringCategories
        {
            get
            {
                // Category titles in list order. This is marked XmlIgnore, so it is not saved.
                return _categories.Select(x => x.Title).ToArray();
            }
        }


        /// <summary>
        /// Metodo que añade un parámetro
        /// </summary>
        /// <param name="p"></param>
        public void AddParameter(ExerciseParam p)
        {
            _parameters.Add(p);
            // Assigning back to Parameters rebuilds the dictionary. Without this, the new
            // parameter could not be found by key or alias.
            Parameters = _parameters.ToArray();
        }


        /// <summary>
        /// Remove Exercise Param
        /// </summary>
        /// <param name="p"></param>
        public void RemoveParameter(ExerciseParam p)
        {
            _parameters.Remove(p);
            // Rebuilding here drops the removed parameter's key and alias entries from the lookup.
            Parameters = _parameters.ToArray();
        }


        /// <summary>
        /// Add Category
        /// </summary>
        /// <param name="category">Category</param>
        public void AddCategory(ParamCategory category)
        {
            // Skips a category that the list already considers equal, so adding the same one twice
            // does nothing.
            if (!_categories.Contains(category))
                _categories.Add(category);
        }

        /// <summary>
        /// Remove Category
        /// </summary>
        /// <param name="category">Category</param>
        public void RemoveCategory(ParamCategory category)
        {
            _categories.Remove(category);
        }

        /// <summary>
        /// Read and load the Param DB XML
        /// </summary>
        /// <param name="configFilePath">Path to the XML file</param>
        /// <returns>Param DB with the information of the file XML</returns>
        public static ParamDB LoadConfigFile(string configFilePath)
        {
            // In the editor the file is read as plain XML. FileMode.Open throws if the file does
            // not exist.
            if (Application.isEditor)
            {
                FileStream fs = new FileStream(configFilePath, FileMode.Open);
				XmlSerializer xSe = new XmlSerializer(typeof(ParamDB));
                ParamDB db = (ParamDB) xSe.Deserialize(fs);
                fs.Close();
                return db;
            }

            // Read Encrypted File
            string readText_fromEncryptedResourceFile = Encryption.ReadEncryptedFile_ToString(configFilePath);

            // Deserialize file
            StringReader stringReader = new StringReader(readText_fromEncryptedResourceFile);
            XmlSerializer serializer2 = new XmlSerializer(typeof(ParamDB));
            ParamDB db2 = (ParamDB)serializer2.Deserialize(stringReader);
            stringReader.Close();
            return db2;
        }


        /// <summary>
        /// Writes plain XML to the path, replacing any existing file, before any encryption
        /// happens.
        /// </summary>
        public static void SaveConfigFile(ParamDB db, string configFilePath)
        {
            FileStream fs = new FileStream(configFilePath, FileMode.Create);
            XmlSerializer xSe = new XmlSerializer(typeof(ParamDB));
            xSe.Serialize(fs, db);
            fs.Flush();
            fs.Close();
            // In built players the plain file is encrypted in place, using the same path as both
            // source and destination.
            if(!Application.isEditor)
                Encryption.CreateEncryptedFile(configFilePath, configFilePath);
        }
    }
}
