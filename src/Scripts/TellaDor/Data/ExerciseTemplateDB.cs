/*
 * Keeps exercise templates in a dictionary keyed by each template's Id, and reads and writes them
 * as an XML array under an "ExercisesDB" root element. Loading reads plain XML from disk in the
 * editor or when isTmExercise is set, and otherwise deserializes the string returned by
 * Encryption. It then builds the dictionary and wraps it in a new DB. Saving writes the
 * dictionary's values back in the same root format, so a saved file can be loaded again by the
 * plain branch. Lookups return null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

namespace TellaDor.Configuration
{
    public class ExerciseTemplateDB
    {
        private readonly Dictionary<string, ExerciseTemplate> _exerciseTemplates;

        public ExerciseTemplateDB()
        {
            _exerciseTemplates = new Dictionary<string, ExerciseTemplate>();
        }

        /// <summary>
        /// Stores the caller's dictionary itself rather than a copy, so later changes the caller
        /// makes to it show up in this DB.
        /// </summary>
        public ExerciseTemplateDB(Dictionary<string, ExerciseTemplate> exerciseTemplates)
        {
            _exerciseTemplates = exerciseTemplates;
        }

        public ExerciseTemplate GetTemplate(string id)
        {
            if (_exerciseTemplates.ContainsKey(id))
            {
                return _exerciseTemplates[id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns whichever template the dictionary enumerates first, which is not a defined
        /// order. ToArray copies every value just to take one.
        /// </summary>
        public ExerciseTemplate GetTemplate()
        {
            if (_exerciseTemplates.Count > 0)
                return _exerciseTemplates.Values.ToArray()[0];
            else
                return null;
        }

        /// <summary>
        /// A template whose Id is already present is silently ignored and the earlier one is kept.
        /// </summary>
        public void AddTemplate(ExerciseTemplate template)
        {
            if (_exerciseTemplates.ContainsKey(template.Id))
                return;
            _exerciseTemplates.Add(template.Id, template);
        }

        public bool RemoveTemplate(string id)
        {
            return _exerciseTemplates.Remove(id);
        }

        public bool RemoveTemplate(ExerciseTemplate template)
        {
            return _exerciseTemplates.Remove(template.Id);
        }

        public static ExerciseTemplateDB LoadExerciseTemplateFile(string exerciseTemplateFilePath, bool isTmExercise)
        {
            ExerciseTemplate[] exerciseTemplate;
            // DTD declarations are skipped and no resolver is set, so no external resources are
            // fetched while parsing.
            XmlReaderSettings readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

            // The non-short-circuit | evaluates both operands, but for two bools the result
            // matches ||.
            if (Application.isEditor | isTmExercise)
            {
                FileStream fs = new FileStream(exerciseTemplateFilePath, FileMode.Open);
                XmlSerializer custDeserializer = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute() { ElementName = "ExercisesDB" });
                exerciseTemplate = (ExerciseTemplate[])custDeserializer.Deserialize(XmlReader.Create(fs, readerSettings));
                fs.Close();
            }
            else
            {
                string xmlString = Encryption.ReadEncryptedFile_ToString(exerciseTemplateFilePath);
                StringReader stringReader = new StringReader(xmlString);
                XmlSerializer custDeserializer = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute() { ElementName = "ExercisesDB" });
                exerciseTemplate = (ExerciseTemplate[])custDeserializer.Deserialize(XmlReader.Create(stringReader, readerSettings));
                stringReader.Close();
            }

            // Add throws ArgumentException if the file holds two templates with the same Id,
            // unlike AddTemplate, which skips duplicates.
            var dict = new Dictionary<string, ExerciseTemplate>(exerciseTemplate.Length);
            for (var i = 0; i < exerciseTemplate.Length; i++)
            {
                var exerciseTemplateItem = exerciseTemplate[i];
                dict.Add(exerciseTemplateItem.Id, exerciseTemplate[i]);
            }

            return new ExerciseTemplateDB(dict);
        }

        public static void SaveExerciseTemplateFile(ExerciseTemplateDB db, string configFilePath)
        {
            // FileMode.Create truncates an existing file. Entries are written in the dictionary's
            // enumeration order.
            FileStream fs = new FileStream(configFilePath, FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute() { ElementName = "ExercisesDB" });
            serializer.Serialize(fs, db._exerciseTemplates.Select(obj => obj.Value).ToArray());
            fs.Flush();
            fs.Close();
        }
    }
}
