// A value of the vehicle database: one variable (by definition id) of a vehicle, holding a value of its definition's type.
using System;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class Variable
    {
        [SerializeField] private int id;
        [SerializeField] private VariableDefinition.VariableType varType;
        [SerializeField] private int intValue;
        [SerializeField] private float floatValue;
        [SerializeField] private string stringValue;
        [SerializeField] private bool boolValue;
        [SerializeField] private UnityEngine.Object objectValue;

        public Variable(int id)
        {
            this.id = id;
        }

        public Variable(Variable other)
        {
            id = other.id;
            varType = other.varType;
            intValue = other.intValue;
            floatValue = other.floatValue;
            stringValue = other.stringValue;
            boolValue = other.boolValue;
            objectValue = other.objectValue;
        }

        public int Id
        {
            get { return id; }
        }

        public VariableDefinition.VariableType VarType
        {
            get { return varType; }
        }

        public int IntValue
        {
            get { return intValue; }
            set { intValue = value; }
        }

        public float FloatValue
        {
            get { return floatValue; }
            set { floatValue = value; }
        }

        public string StringValue
        {
            get { return stringValue; }
            set { stringValue = value; }
        }

        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        public UnityEngine.Object ObjectValue
        {
            get { return objectValue; }
            set { objectValue = value; }
        }

        public void SetType(VariableDefinition.VariableType type)
        {
            varType = type;
        }

        public void SetDefinition(VariableDefinition definition)
        {
            id = definition.id;
            varType = definition.VarType;
        }

        // A written value must fit the variable's type; a tag carries no value.
        public void CheckType(object value)
        {
            if (value == null) return;
            CheckType(value.GetType());
        }

        public void CheckType(Type type)
        {
            if (!Fits(type))
            {
                var msg = string.Format("Variable {0} is {1}, not {2}", id, varType, type.Name);
                throw new VehicleDatabaseException(msg);
            }
        }

        private bool Fits(Type type)
        {
            switch (varType)
            {
                case VariableDefinition.VariableType.Float: return type == typeof(float);
                case VariableDefinition.VariableType.Int: return type == typeof(int);
                case VariableDefinition.VariableType.String: return type == typeof(string);
                case VariableDefinition.VariableType.Bool: return type == typeof(bool);
                case VariableDefinition.VariableType.Object: return typeof(UnityEngine.Object).IsAssignableFrom(type);
                default: return type == typeof(object);
            }
        }

        public override string ToString()
        {
            return string.Format("Variable {0} ({1})", id, varType);
        }
    }
}
