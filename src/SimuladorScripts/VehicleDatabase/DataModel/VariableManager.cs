/*
 * Holds two types. DataModelManager is a scene component that owns the UserData and can keep it
 * alive across scene loads. VariableValues is the per-item set of Variable entries, keyed by the
 * id of the VariableDefinition each entry came from. Typed Write overloads wrap a property setter
 * in a lambda and go through one generic path: look up the variable or create it, check its type,
 * then assign. Typed Read overloads go through one path that checks the type before reading. The
 * IdCollection overrides at the end let generic id-management code add variables or re-point them
 * at definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;


namespace VehicleDatabase.DataModel
{
    [DisallowMultipleComponent]
    public sealed class DataModelManager : MonoBehaviour
    {

        [FormerlySerializedAs("userData")]
        public UserData userData;
        public bool dontDestroyOnLoad = true;

        void Awake()
        {
            // Only when the flag is set does the object outlive scene changes; with it cleared,
            // the manager and the UserData it references go away with their scene.
            if(dontDestroyOnLoad)
                DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; an existing
        /// UserData is kept, so a reset never wipes entered data.
        /// </summary>
        void Reset()
        {
            if(userData == null)
                userData = new UserData();
        }
    }

    /// <summary>
    /// A variable's Id is the id of the definition it was created from, so lookups by definition
    /// and lookups by raw id are interchangeable.
    /// </summary>
    [Serializable]
    public class VariableValues : IdCollection<Variable>
    {
        public Variable GetByDefinition(VariableDefinition definition)
        {
            return GetById(definition.id);
        }

        public Variable GetById(int id)
        {
            // Linear search that returns the first match, or null when no variable has that id.
            return this.FirstOrDefault(var => var.Id == id);
        }

        public Variable Create(VariableDefinition definition)
        {
            // The new variable gets the definition's id and current type before being added, so
            // later CheckType calls compare against that type.
            var v = new Variable(definition.id);
            v.SetType(definition.VarType);
            AddUnique(v);
            return v;
        }

        public void SetType(int id, VariableDefinition.VariableType varType)
        {
            // Ids that are absent are skipped silently, so a type change reaches only items that
            // already hold a value for that variable.
            if (Exists(id))
            {
                Variable v = GetById(id);
                v.SetType(varType);
            }
        }

        public void Write(VariableDefinition definition, int value)
        {
            // Each typed overload differs only in which property its lambda sets; lookup, creation
            // and type checking all live in the two private generic Write methods.
            Action<Variable, int> setAction = (v, x) => v.IntValue = x;
            Write(definition, setAction, value);
        }

        public void Write(Variable var, int value)
        {
            Action<Variable, int> setAction = (v, x) => v.IntValue = x;
            Write(var, setAction, value);
        }

        public void Write(VariableDefinition definition, float value)
        {
            Action<Variable, float> setAction = (v, x) => v.FloatValue = x;
            Write(definition, setAction, value);
        }

        public void Write(Variable var, float value)
        {
            Action<Variable, float> setAction = (v, x) => v.FloatValue = x;
            Write(var, setAction, value);
        }

        public void Write(VariableDefinition definition, string value)
        {
            Action<Variable, string> setAction = (v, x) => v.StringValue = x;
            Write(definition, setAction, value);
        }

        public void Write(Variable var, string value)
        {
            Action<Variable, string> setAction = (v, x) => v.StringValue = x;
            Write(var, setAction, value);
        }

        public void Write(VariableDefinition definition, bool value)
        {
            Action<Variable, bool> setAction = (v, x) => v.BoolValue = x;
            Write(definition, setAction, value);
        }

        public void Write(Variable var, bool value)
        {
            Action<Variable, bool> setAction = (v, x) => v.BoolValue = x;
            Write(var, setAction, value);
        }

        public void Write(VariableDefinition definition, UnityEngine.Object value)
        {
            Action<Variable, UnityEngine.Object> setAction = (v, x) => v.ObjectValue = x;
            Write(definition, setAction, value);
        }

        public void Write(Variable var, UnityEngine.Object value)
        {
            Action<Variable, UnityEngine.Object> setAction = (v, x) => v.ObjectValue = x;
            Write(var, setAction, value);
        }

        // per a tags

        public void Write(VariableDefinition definition)
        {
            // Used for Tag variables, which carry no value. A null setter and a null value only
            // make sure the variable exists, creating it if needed and running CheckType on null.
            Write<object>(definition, null, null);
        }

        private void Write<T>(VariableDefinition definition, Action<Variable, T> setAction, T value)
        {
            // Writing by definition adds a missing variable. Writing through a Variable reference
            // works only on one the caller already holds.
            var var = GetByDefinition(definition) ?? Create(definition);
            Write(var, setAction, value);
        }

        private void Write<T>(Variable var, Action<Variable, T> setAction, T value)
        {
            // The type check runs before the assignment. A null setAction skips the assignment
            // entirely, which is the tag case.
            var.CheckType(value);
            if (setAction != null)
                setAction(var, value);
        }

        public bool Exists(VariableDefinition definition)
        {
            return Exists(definition.id);
        }

        public bool Exists(int id)
        {
            return this.Any(value => value.Id == id);
        }

        public int ReadInt(int variableId)
        {
            // The int-id readers look the variable up with GetById and then take the same path as
            // the Variable overloads.
            return ReadInt(GetById(variableId));
        }

        public int ReadInt(Variable var)
        {
            Func<Variable, int> getValue = x => x.IntValue;
            return Read(var, getValue);
        }

        public int ReadInt(VariableDefinition definition)
        {
            Func<Variable, int> getValue = x => x.IntValue;
            return Read(definition, getValue);
        }

        public float ReadFloat(int variableId)
        {
            return ReadFloat(GetById(variableId));
        }

        public float ReadFloat(Variable var)
        {
            Func<Variable, float> getValue = x => x.FloatValue;
            return Read(var, getValue);
        }

        public float ReadFloat(VariableDefinition definition)
        {
            Func<Variable, float> getValue = x => x.FloatValue;
            return Read(definition, getValue);
        }

        public string ReadString(int variableId)
        {
            return ReadString(GetById(variableId));
        }

        public string ReadString(Variable var)
        {
            Func<Variable, string> getValue = x => x.StringValue;
            return Read(var, getValue);
        }

        public string ReadString(VariableDefinition definition)
        {
            Func<Variable, string> getValue = x => x.StringValue;
            return Read(definition, getValue);
        }

        public bool ReadBool(int variableId)
        {
            return ReadBool(GetById(variableId));
        }

        public bool ReadBool(Variable var)
        {
            Func<Variable, bool> getValue = x => x.BoolValue;
            return Read(var, getValue);
        }

        public bool ReadBool(VariableDefinition definition)
        {
            Func<Variable, bool> getValue = x => x.BoolValue;
            return Read(definition, getValue);
        }

        public UnityEngine.Object ReadObject(int variableId)
        {
            return ReadObject(GetById(variableId));
        }

        public UnityEngine.Object ReadObject(Variable var)
        {
            Func<Variable, UnityEngine.Object> getValue = x => x.ObjectValue;
            return Read(var, getValue);
        }

        public UnityEngine.Object ReadObject(VariableDefinition definition)
        {
            Func<Variable, UnityEngine.Object> getValue = x => x.ObjectValue;
            return Read(definition, getValue);
        }

        private T Read<T>(VariableDefinition definition, Func<Variable, T> getValue)
        {
            // Unlike the by-definition Write, a by-definition Read never creates a variable.
            var var = GetByDefinition(definition);
            if (var != null)
            {
                return Read(var, getValue);
            }
            // The message uses Item.ToString, for example "Id: 3 Name: Speed has not been
            // written".
            var msg = string.Format("{0} has not been written", definition);
            throw new VehicleDatabaseException(msg);
        }

        private T Read<T>(Variable var, Func<Variable, T> getValue)
        {
            // Reads check against the requested C# type, for example typeof(int) for ReadInt.
            // Writes instead pass the value itself to CheckType.
            var.CheckType(typeof(T));
            return getValue(var);
        }

        public void Remove(VariableDefinition definition)
        {
            Remove(definition.id);
        }

        public void Remove(int id)
        {
            // Removing an id that is not present does nothing, so callers can remove from every
            // item without checking first.
            if (Exists(id))
            {
                Remove(GetById(id));
            }
        }

        public override void CopyFrom(ListWrapper<Variable> other)
        {
            // The old entries are dropped. Each source entry is then passed to the Variable
            // constructor, and the result is added in the source's order.
            list.Clear();
            foreach (var item in other)
            {
                list.Add(new Variable(item));
            }
        }

        public override IEnumerable<int> GetIds()
        {
            return this.Select(var => var.Id);
        }

        public override int GetIdByIndex(int index)
        {
            return this[index].Id;
        }

        public override void AddIdFromItem(Item item)
        {
            // Items that are not VariableDefinitions are ignored, so nothing is added for them.
            var variableDefinition = item as VariableDefinition;
            if (variableDefinition != null) Create(variableDefinition);
        }

        public override bool ExistsId(int id)
        {
            return Exists(id);
        }

        public override bool SetUniqueIdFromItem(int index, Item item)
        {
            // Returns false and changes nothing when any variable already uses that id. This keeps
            // ids unique within one item.
            if (Exists(item.id)) return false;
            SetIdFromItem(index, item);
            return true;
        }

        public override void SetIdFromItem(int index, Item item)
        {
            // Unlike AddIdFromItem, this direct cast throws InvalidCastException when the item is
            // not a VariableDefinition.
            VariableDefinition def = (VariableDefinition)item;
            var variable = this[index];
            if (variable != null)
            {
                variable.SetDefinition(def);
            }
        }
    }
}
