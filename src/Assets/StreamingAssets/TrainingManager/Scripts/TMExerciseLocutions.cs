/*
 * Keeps a list of alias, text and locked string records and converts them to and from XML. TMText
 * is one record, with every property written as an XML attribute. TMExerciseLocutions owns the
 * list: Init creates it and Dispose clears it and sets it to null. Lookups, removals and edits go
 * through the alias, and the first match wins. SaveFile and ToXml pass the whole object to
 * XmlSerializer, so the list appears as a locutions element with one locution child per entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Zenject;

namespace TrainingManager
{
    [Serializable]
    public class TMText
    {
        [XmlAttribute("alias")]
        public string Alias { get; set; }

        [XmlAttribute("text")]
        public string Text { get; set; }

        /// <summary>
        /// Kept as a string rather than a bool, so whatever text the attribute holds is stored as
        /// written.
        /// </summary>
        [XmlAttribute("locked")]
        public string Locked { get; set; }

    }
    public class TMExerciseLocutions : IDisposable
    {
        /// <summary>
        /// Public and parameterless, as XmlSerializer needs, and it creates the list at once, so a
        /// new or deserialized instance works without a separate Init call.
        /// </summary>
        [Inject]
        public TMExerciseLocutions()
        {
            Init();
        }

        /// <summary>
        /// Replaces the list with a new empty one, dropping any entries already held.
        /// </summary>
        public void Init()
        {
            Locutions = new List<TrainingManager.TMText>();

        }

        public bool LoadExercise(string path)
        {
            return false;
        }

        /// <summary>
        /// Every other member assumes this list is not null, which holds from construction until
        /// Dispose.
        /// </summary>
        [XmlArray("locutions"), XmlArrayItem("locution")]
        public List<TMText> Locutions { get; set; }


        #region Add Remove Methods

        public bool AddLocution(TMText locution)
        {
            return Locutions.AddWithCheck<TMText>(locution);
        }

        public bool RemoveLocution(TMText locution)
        {
            return Locutions.RemoveWithCheck(locution);
        }

        /// <summary>
        /// When no alias matches, GetLocution returns null, and List.Remove then returns false
        /// unless the list itself holds a null entry.
        /// </summary>
        public bool RemoveLocution(string alias)
        {
            TMText locution = GetLocution(alias);
            return Locutions.Remove(locution);
        }


        /// <summary>
        /// Replaces by alias: the old entry is removed first, then the given object is added, so it
        /// moves to the end of the list and the bool results of both steps are dropped. Example:
        /// [a, b, c] modified with a new b gives [a, c, b].
        /// </summary>
        public void ModifyLocution(TMText locution)
        {
            RemoveLocution(locution.Alias);
            AddLocution(locution);
        }

        public TMText GetLocution(string alias)
        {
            TMText result = null;

            // The loop condition also checks result, so the scan stops at the first alias match
            // and returns null for an empty list or an unknown alias.
            for (int i = 0; i < Locutions.Count && result == null; i++)
            {
                if (Locutions[i].Alias == alias)
                    result = Locutions[i];
            }

            return result;
        }

        /// <summary>
        /// Builds a fresh alias-to-text map on each call.
        /// </summary>
        public Dictionary<string, string> GetLocutionsDictionary()
        {
            Dictionary<string, string> locDict = new Dictionary<string, string>();
            foreach (TMText loc in Locutions)
            {
                // Dictionary.Add throws ArgumentException when two locutions share an alias and
                // ArgumentNullException when an alias is null.
                locDict.Add(loc.Alias, loc.Text);
            }
            return locDict;
        }

        #endregion


        /// <summary>
        /// Afterwards Locutions is null, so any other member, or a second Dispose, throws until
        /// Init is called again.
        /// </summary>
        public void Dispose()
        {
            Locutions.Clear();
            Locutions = null;
        }
        /// <summary>
        /// Saves the locutions to a file.
        /// </summary>
        /// <param name="configFilePath">Config file path.</param>
        public static void SaveFile(TMExerciseLocutions db, string configFilePath)
        {
            // FileMode.OpenOrCreate below does not truncate, so deleting first keeps the tail of a
            // longer old file from trailing after the new XML.
            if (File.Exists(configFilePath))
                File.Delete(configFilePath);

            var filestream = new FileStream(configFilePath, FileMode.OpenOrCreate);
            var serializer = new XmlSerializer(typeof(TMExerciseLocutions));
            serializer.Serialize(filestream, db);
            filestream.Flush();
            filestream.Close();
        }

        public static string ToXml(TMExerciseLocutions exerciseLocutions)
        {
            // Uses the runtime type of the argument, so a null argument throws
            // NullReferenceException here before anything is written.
            var serializer = new XmlSerializer(exerciseLocutions.GetType());

            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, exerciseLocutions);
                // Serializing into a StringWriter makes the XML declaration state utf-16, whatever
                // encoding the string is later saved in.
                return sw.ToString();
            }
        }
    }


}
