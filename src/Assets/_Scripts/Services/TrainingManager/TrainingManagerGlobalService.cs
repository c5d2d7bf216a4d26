/*
 * Loads a training exercise from a .tm file path and publishes its template as the current
 * exercise configuration on the context service. It then caches the exercise goals and loads a
 * language-specific locutions file into the localization service. Both the template name and the
 * locutions path come from the given path: the last segment, with ".tm" changed, names the
 * template and the locutions file. GetObjectives returns the goal list that the latest
 * LoadExercise filled.
 */
using TellaDor.Configuration;
using TellaDor.Traffic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TrainingManager;
using VehicleDynamics;
using TellaDor.Services.Registry;
using Zenject;
using VehicleFactory;
using TellaDor.Services.GraphicsProvider;
using TellaDor.Services.OutpostScenery;
using TellaDor.Services.Locutions;
using TellaDor.Services.Traffic;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    public class TrainingManagerGlobalService : ITrainingManagerGlobalService
    {


        [Inject]
        protected IConfiguration configuration = null;
        [Inject]
        protected IContextService ContextService = null;
        [Inject]
        protected ILocalizationService localizationService = null;

        private List<TMGoal> goals = new List<TMGoal>();

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// No setup work is done here; the service reports ready as soon as it is initialized.
        /// </summary>
        public void GlobalInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public IExerciseTemplate LoadExercise(string path)
        {   
            var etdb = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true);
            // The template key is the file name without ".tm", so "data\ex1.tm" looks up "ex1".
            ExerciseTemplate template = etdb.GetTemplate(path.Split('\\', '/').Last().Replace(".tm", string.Empty));

            // The configuration is set before goals and locutions load, so it is already current
            // if either of those later steps throws.
            ContextService.CurrentExerciseConfiguration = new ExerciseConfiguration(template);

            LoadGoals(template);
            LoadLocutions(path);
            
            return template;
        }

        private void LoadGoals(ExerciseTemplate _template)
        {
            // Clearing first keeps an earlier exercise's goals from piling up; when Goals is null
            // the list is simply left empty.
            goals.Clear();
            if (_template.TrainingManagerExercise.Goals == null) return;
            foreach (TMGoal g in _template.TrainingManagerExercise.Goals)
            {
                goals.Add(g);
            }
        }

        public List<TMGoal> GetObjectives()
        {
            // This is the live list rather than a copy, so a later Clear or LoadExercise changes
            // what callers already hold.
            return goals;
        }

        public void Clear()
        {
            goals.Clear();
        }

        private void LoadLocutions(string path)
        {
            localizationService.AddText(LoadLocutionsFromFile(CalculateLocutionsFilePath(path)).GetLocutionsDictionary());            
        }

        private string CalculateLocutionsFilePath(string path)
        {
            // Both separator kinds are split on, and the rebuilt path always uses "/"; for
            // example, "data\ex1.tm" with Language "en" becomes "data/locutions/ex1_en.loc".
            var actualParts = path.Split('\\', '/');
            actualParts[actualParts.Length - 1] = actualParts[actualParts.Length - 1].Replace(".tm", "_" + configuration.Language + ".loc");

            string str = string.Empty;
            for (int i = 0; i < actualParts.Length;i++)
            {
                if(i != actualParts.Length - 1)
                    str = str + actualParts[i] + "/";
                else
                    str = str + "locutions/" + actualParts[i];
            }
            return str;
        }
        private static TMExerciseLocutions LoadLocutionsFromFile(string path)
        {
            TMExerciseLocutions loc = new TMExerciseLocutions();
            var streamFile = new FileStream(path, FileMode.Open);
            // The root element name is given explicitly, so the file must have TMExerciseLocutions
            // as its root.
            var serializer = new XmlSerializer(typeof(TMExerciseLocutions), new XmlRootAttribute { ElementName = "TMExerciseLocutions" });
            // DTDs are ignored and no resolver is set, so external references in the file are not
            // followed.
            var reader = XmlReader.Create(streamFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
            loc =  (TMExerciseLocutions)serializer.Deserialize(reader);
            streamFile.Close();
            return loc;
        }
    }
}
