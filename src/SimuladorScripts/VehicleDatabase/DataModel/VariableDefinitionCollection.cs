/*
 * Collection of variable definitions whose Create overload takes a type and stamps it onto the
 * definition made by the base Create.
 */
using System;


namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class VariableDefinitionCollection : DatabaseCollection<VariableDefinition>
    {
        public VariableDefinition Create(VariableDefinition.VariableType type)
        {
            var variable = base.Create();
            variable.VarType = type;
            return variable;
        }
    }
}
