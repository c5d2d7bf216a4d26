/*
 * Holds one training exercise: its spawn points, assets, triggers, scripts, goals, infractions,
 * resources and routes, plus attributes such as product, country and language, in a shape that
 * XmlSerializer maps to XML elements and attributes. Init creates most of the collections, but
 * Goals and Infractions stay null until AddGoals, AddGoal or AddInfraction create them. Lookups by
 * id or alias scan the list and return the first match or null, and the remove-by-id methods pass
 * that result straight to RemoveWithCheck. Dispose clears and nulls the collections Init creates,
 * so Init must run again before the object is reused. SaveFile and ToXml serialize the whole
 * object.
 */
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

namespace TrainingManager
{
    public class TmExercise : IDisposable
    {
        /// <summary>
        /// Zenject builds the exercise through this constructor, and Init runs so the list
        /// properties are non-null from the start.
        /// </summary>
        [Inject]
        public TmExercise()
        {
            Init();
        }
        /// <summary>
        /// Replaces every collection it touches with a new empty one, discarding current contents.
        /// Goals and Infractions are left as they are, so on a fresh object they remain null.
        /// Calling Init after Dispose makes the object usable again.
        /// </summary>
        public void Init()
        {
            SpawnPoints = new List<TrainingManager.TMSpawnPoint>();
            Assets = new List<TrainingManager.TMAsset>();
            Triggers = new List<TrainingManager.TMTrigger>();
            UserVehicleScripts = new List<TrainingManager.TMScript>();
            RuntimeScripts = new List<TMScript>();
            Resources = new List<TrainingManager.TMResource>();
            Routes = new TellaDor.Services.TrainingManager.Routes();
        }
        public bool LoadExercise(string path)
        {
            return false;
        }

        /// <summary>
        /// Each XmlArray/XmlArrayItem pair nests the items, e.g.
        /// &lt;spawnpoints&gt;&lt;spawnpoint/&gt;…&lt;/spawnpoints&gt;.
        /// </summary>
        [XmlArray("spawnpoints"), XmlArrayItem("spawnpoint")]
        public List<TMSpawnPoint> SpawnPoints { get; set; }

        [XmlArray("assets"), XmlArrayItem("asset")]
        public List<TMAsset> Assets { get; set; }

        [XmlArray("triggers"), XmlArrayItem("trigger")]
        public List<TMTrigger> Triggers { get; set; }

        [XmlArray("runtime"), XmlArrayItem("script")]
        public List<TMScript> RuntimeScripts { get; set; }

        [XmlArray("uservehicle"), XmlArrayItem("script")]
        public List<TMScript> UserVehicleScripts { get; set; }

        /// <summary>
        /// Not created by Init, so this is null until AddGoals or AddGoal assigns it; GetGoal and
        /// RemoveGoal need it non-null.
        /// </summary>
        [XmlArray("goals"), XmlArrayItem("goal")]
        public List<TMGoal> Goals { get; set; }

        [XmlArray("infractions"), XmlArrayItem("infraction")]
        public List<TMInfraction> Infractions { get; set; }
        #region Add Remove Methods
        /// <summary>
        /// Clearing the old list also empties it for any other code still holding that instance;
        /// the new list is a copy, so later changes to the goals argument do not reach Goals. A
        /// null argument makes the List constructor throw.
        /// </summary>
        public void AddGoals(List<TMGoal> goals)
        {
            Goals?.Clear();
            Goals = null;
            Goals = new List<TMGoal>(goals);
        }
        /// <summary>
        /// Upserts by Alias: if a goal with the same alias exists, only its Repetitions is
        /// overwritten and the passed object is not stored. E.g. stored alias "A" with 1
        /// repetition, AddGoal("A", 3) leaves the count unchanged and sets repetitions to 3.
        /// </summary>
        public void AddGoal(TMGoal goal)
        {
            if (ObjectUtil.IsNull(Goals))
            {
                Goals = new List<TMGoal>();
            }
            foreach (var element in Goals)
            {
                if (element.Alias == goal.Alias)
                {
                    element.Repetitions = goal.Repetitions;
                    return;
                }
            }
            Goals.Add(goal);
        }

        public void RemoveGoal(string alias)
        {
            // FirstOrDefault removes only the first goal with this alias; if Goals is null it
            // throws rather than returning.
            TMGoal g = Goals.FirstOrDefault(x => x.Alias == alias);
            if (ObjectUtil.IsNotNull(g))
                Goals.Remove(g);
        }

        public TMGoal GetGoal(string alias)
        {
            TMGoal result = null;

            // The result == null condition ends the loop at the first match, so with duplicate
            // aliases the earliest one is returned.
            for (int i = 0; i < Goals.Count && result == null; i++)
            {
                if (Goals[i].Alias == alias)
                    result = Goals[i];
            }

            return result;
        }

        /// <summary>
        /// Same upsert as AddGoal, keyed on Id; an existing entry only receives the new Points
        /// value.
        /// </summary>
        public void AddInfraction(TMInfraction infraction)
        {
            if (ObjectUtil.IsNull(Infractions))
            {
                Infractions = new List<TMInfraction>();
            }
            foreach (var element in Infractions)
            {
                if (element.Id == infraction.Id)
                {
                    element.Points = infraction.Points;
                    return;
                }
            }
            Infractions.Add(infraction);
        }

        public void RemoveInfraction(string id)
        {
            TMInfraction infraction = Infractions.FirstOrDefault(x => x.Id == id);
            if (ObjectUtil.IsNotNull(infraction))
                Infractions.Remove(infraction);
        }

        public TMInfraction GetInfraction(string id)
        {
            TMInfraction result = null;

            for (int i = 0; i < Infractions.Count && result == null; i++)
            {
                if (Infractions[i].Id == id)
                    result = Infractions[i];
            }

            return result;
        }

        public bool AddSpawnPoint(TMSpawnPoint spawnPoint)
        {
            return SpawnPoints.AddWithCheck<TMSpawnPoint>(spawnPoint);
        }

        public bool RemoveSpawnPoint(TMSpawnPoint spawnPoint)
        {
            return SpawnPoints.RemoveWithCheck(spawnPoint);
        }

        /// <summary>
        /// When no spawn point has this id, GetSpawnPoint returns null and that null is what
        /// RemoveWithCheck receives.
        /// </summary>
        public bool RemoveSpawnPoint(int spawnpointId)
        {
            TMSpawnPoint spawnPoint = GetSpawnPoint(spawnpointId);
            return SpawnPoints.RemoveWithCheck(spawnPoint);
        }

        /// <summary>
        /// Copies source's values onto destination in place, so every reference to destination sees
        /// the change, including a possibly different Id. Scripts is assigned rather than rebuilt,
        /// so both objects hold the same Scripts value afterwards.
        /// </summary>
        public void ModifySpawnPoint(TMSpawnPoint source, TMSpawnPoint destination)
        {

            destination.Id = source.Id;
            destination.Name = source.Name;
            destination.Position = source.Position;
            destination.Angle = source.Angle;
            destination.InitialSpawnPoint = source.InitialSpawnPoint;
            destination.Enabled = source.Enabled;
            destination.Scripts = source.Scripts;
        }

        public TMSpawnPoint GetSpawnPoint(int spawnpointId)
        {
            TMSpawnPoint result = null;

            for (int i = 0; i < SpawnPoints.Count && result == null; i++)
            {
                if (SpawnPoints[i].Id == spawnpointId)
                    result = SpawnPoints[i];
            }

            return result;
        }

        public bool AddAsset(TMAsset asset)
        {
            return Assets.AddWithCheck<TMAsset>(asset);
        }

        public bool RemoveAsset(TMAsset asset)
        {
            return Assets.RemoveWithCheck(asset);
        }

        public bool RemoveAsset(int assetId)
        {
            TMAsset asset = GetAsset(assetId);
            return Assets.RemoveWithCheck(asset);
        }

        /// <summary>
        /// Same in-place copy as ModifySpawnPoint, with Prefab, Guid and Size as well; Scripts ends
        /// up shared by both objects.
        /// </summary>
        public void ModifyAsset(TMAsset source, TMAsset destination)
        {

            destination.Id = source.Id;
            destination.Name = source.Name;
            destination.Prefab = source.Prefab;
            destination.Guid = source.Guid;
            destination.Position = source.Position;
            destination.Angle = source.Angle;
            destination.Size = source.Size;
            destination.Enabled = source.Enabled;
            destination.Scripts = source.Scripts;
        }

        public TMAsset GetAsset(int assetId)
        {
            TMAsset result = null;

            for (int i = 0; i < Assets.Count && result == null; i++)
            {
                if (Assets[i].Id == assetId)
                    result = Assets[i];
            }

            return result;
        }

        public bool AddTrigger(TMTrigger trigger)
        {
            return Triggers.AddWithCheck<TMTrigger>(trigger);
        }

        /// <summary>
        /// In-place copy as for assets, adding Visible and HaloType; Scripts ends up shared.
        /// </summary>
        public void ModifyTrigger(TMTrigger source, TMTrigger destination)
        {
            destination.Id = source.Id;
            destination.Name = source.Name;
            destination.Position = source.Position;
            destination.Angle = source.Angle;
            destination.Size = source.Size;
            destination.Enabled = source.Enabled;
            destination.Visible = source.Visible;
            destination.HaloType = source.HaloType;
            destination.Scripts = source.Scripts;
        }

        public bool RemoveTrigger(TMTrigger trigger)
        {
            return Triggers.RemoveWithCheck(trigger);
        }

        public bool RemoveTrigger(int triggerId)
        {
            TMTrigger trigger = GetTrigger(triggerId);
            return Triggers.RemoveWithCheck(trigger);
        }

        public TMTrigger GetTrigger(int triggerId)
        {
            TMTrigger result = null;

            for (int i = 0; i < Triggers.Count && result == null; i++)
            {
                if (Triggers[i].Id == triggerId)
                    result = Triggers[i];
            }

            return result;
        }

        /// <summary>
        /// These XmlAttribute properties are written as attributes on the root element rather than
        /// as child elements.
        /// </summary>
        [XmlAttribute("evalModeObjetives")]
        public bool EvaluationModeObjetives { get; set; }
        [XmlAttribute("evalModePoints")]
        public bool EvaluationModePoints { get; set; }
        [XmlAttribute("evalModeEvaluation")]
        public bool EvaluationModeEvaluation { get; set; }
        [XmlAttribute("product")]
        public string Product { get; set; }
        [XmlAttribute("country")]
        public string Country { get; set; }
        [XmlAttribute("language")]
        public string Language { get; set; }
        [XmlAttribute("totalLicensePoints")]
        public int TotalLicensePoints { get; set; }

        [XmlArray("resources"), XmlArrayItem("resource")]
        public List<TMResource> Resources { get; set; }

        /// <summary>
        /// Having no Xml attribute, this is serialized as an element named after the property.
        /// </summary>
        public Routes Routes { get; set; }

        public bool AddResource(TMResource resource)
        {
            return Resources.AddWithCheck<TMResource>(resource);
        }

        public bool RemoveResource(TMResource resource)
        {
            return Resources.RemoveWithCheck(resource);
        }

        public bool RemoveResource(int resourceId)
        {
            TMResource trigger = GetResource(resourceId);
            return Resources.RemoveWithCheck(trigger);
        }

        /// <summary>
        /// Removes only the first resource whose Type equals type and returns it, or returns null
        /// when none matches, so the caller gets the removed object back.
        /// </summary>
        public TMResource RemoveUniqueResource(int type)
        {
            TMResource resource = Resources.FirstOrDefault(res => res.Type == type);
            if (ObjectUtil.IsNotNull(resource))
                Resources.RemoveWithCheck(resource);
            return resource;
        }

        public TMResource GetResource(int resourceId)
        {
            TMResource result = null;

            for (int i = 0; i < Resources.Count && result == null; i++)
            {
                if (Resources[i].Id == resourceId)
                    result = Resources[i];
            }

            return result;
        }
        #endregion
        /// <summary>
        /// Afterwards any method that reads these collections throws a NullReferenceException until
        /// Init runs. Goals and Infractions are neither cleared nor nulled here.
        /// </summary>
        public void Dispose()
        {
            SpawnPoints.Clear();
            Assets.Clear();
            Triggers.Clear();
            RuntimeScripts.Clear();
            UserVehicleScripts.Clear();
            Resources.Clear();
            Routes.Clear();

            SpawnPoints = null;
            Assets = null;
            Triggers = null;
            RuntimeScripts = null;
            UserVehicleScripts = null;
            Resources = null;
            Routes = null;
        }
        /// <summary>
        /// Saves the exercise to a file.
        /// </summary>
        /// <param name="configFilePath">Config file path.</param>
        public static void SaveFile(TmExercise db, string configFilePath)
        {
            // FileMode.Create overwrites an existing file or creates a new one.
            var filestream = new FileStream(configFilePath, FileMode.Create);
            var serializer = new XmlSerializer(typeof(TmExercise));
            serializer.Serialize(filestream, db);
            filestream.Flush();
            filestream.Close();
        }

        /// <summary>
        /// The serializer is built from the runtime type. Because output goes to a StringWriter,
        /// the XML declaration names utf-16 as its encoding.
        /// </summary>
        public static string ToXml(TmExercise exercise)
        {
            var serializer = new XmlSerializer(exercise.GetType());

            using (StringWriter sw = new StringWriter())
            {
                serializer.Serialize(sw, exercise);
                return sw.ToString();
            }
        }
    }


}
