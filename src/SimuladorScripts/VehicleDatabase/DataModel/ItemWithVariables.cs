/*
 * Item that also carries its own VariableValues. Copy takes the id and name from the other item,
 * then rebuilds its values from that item's variables.
 */
using Sirenix.OdinInspector;
using UnityEngine;


namespace VehicleDatabase.DataModel
{
    public class ItemWithVariables : Item
    {
        public VariableValues values;

        public ItemWithVariables()
        {
            values = new VariableValues();
        }

        public override void Copy<T>(T o)
        {
            base.Copy(o);
            var other = o as ItemWithVariables;
            values.CopyFrom(other.values);
        }
    }
}
