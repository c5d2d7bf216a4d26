/*
 * Holds the runtime state of a script run: the variable, objective and played-locution sets, and a
 * map of scene smart objects by name. Init must be called before use. It first tears down any
 * earlier state through Destroy and then builds fresh sets.
 */
using MojoSharp.Machine;
using MojoSharp.SmartObjects;
using MojoSharp.Utils;
using System.Collections.Generic;


namespace MojoSharp.Context
{
    public class Context
    {
        private Dictionary<string, SmartObject> sceneObjects;

        public VariableSet Variables { get; private set; }

        public ObjectiveSet Objectives { get; private set; }

        public PlayedLocutionSet Locutions { get; private set; }

        public int ObjectCount => sceneObjects.Count;

        public void Init()
        {
            Destroy();

            Variables = new VariableSet();
            Variables.Init();

            Objectives = new ObjectiveSet();
            Objectives.Init();

            Locutions = new PlayedLocutionSet();
            Locutions.Init();

            sceneObjects = new Dictionary<string, SmartObject>();
        }

        public void AddSmartObject(SmartObject obj)
        {
            // The key has the clone suffix removed by RemoveCloneSufix, so an instantiated copy is
            // found under its prefab's name. Adding a second object with the same key replaces the
            // first.
            sceneObjects[MojoSharp.Utils.StringUtils.RemoveCloneSufix(obj.name)] = obj;
        }

        public SmartObject GetSmartObject(string name)
        {
            // An unknown name throws KeyNotFoundException.
            return sceneObjects[name];
        }

        public void Log(out List<string> sceneObjectsLog, out List<string> variablesLog, out List<string> objectivesLog)
        {
            sceneObjectsLog = SceneObjectsLog();
            variablesLog = Variables.Log();
            objectivesLog = Objectives.Log();
        }

        private List<string> SceneObjectsLog()
        {
            List<string> message = new List<string>();

            // The first log line is the object count, followed by one "name: object" line per
            // entry.
            message.Add(sceneObjects.Count.ToString());

            foreach (var id in sceneObjects.Keys)
            {
                message.Add($"{id}: {sceneObjects[id]}");
            }

            return message;
        }

        public void Destroy()
        {
            Variables?.Destroy();
            Objectives?.Destroy();
            Locutions?.Destroy();
            sceneObjects?.Clear();

            // After Destroy, ObjectCount and lookups fail until Init runs again.
            sceneObjects = null;
        }
    }
}
