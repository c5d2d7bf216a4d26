/*
 * Defines the stored data model. MotorVehicle and Trailer are both Vehicles, which are items with
 * variable values. A UserVehicle combines one motor vehicle id and an ordered list of trailer ids
 * with its own variables. VariableDefinition gives each variable a name, an id and a type.
 * UserData owns the four collections, and its removal and type-change methods keep the references
 * between them consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;


namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class MotorVehicle : Vehicle
    {

    }


    [Serializable]
    public class Trailer : Vehicle
    {

    }



    [Serializable]
    public class UserVehicle : ItemWithVariables
    {
        public string key;
        /// <summary>
        /// Zero is also the value RemoveMotorVehicle assigns when no motor vehicles remain.
        /// </summary>
        public int motorVehicleId = 0;
        public IntIdCollection trailersId = new IntIdCollection();

        public void AddTrailer(int id)
        {
            trailersId.Add(id);
        }

        /// <summary>
        /// Takes a position in the list, not a trailer id; UserData.RemoveTrailer removes by id
        /// instead.
        /// </summary>
        public void RemoveTrailer(int index)
        {
            trailersId.RemoveAt(index);
        }

        public override void Copy<T>(T o)
        {
            base.Copy(o);
            var other = o as UserVehicle;
            // Runs after base.Copy has copied the id, name and variable values.
            key = other.key;
            motorVehicleId = other.motorVehicleId;
            trailersId.CopyFrom(other.trailersId);
        }
    }

    [Serializable]
    public class VariableDefinition : Item
    {
        [SerializeField]
        private VariableType varType;

        public VariableType VarType
        {
            get { return varType; }
            set { varType = value; }
        }

        public enum VariableType
        {
            Float,
            Int,
            String,
            Bool,
            /// <summary>
            /// A Tag variable carries no value; VariableValues.Write(definition) only records that
            /// the variable is present.
            /// </summary>
            Tag,
            Object,
        }
    }

    [Serializable]
    public class Vehicle : ItemWithVariables
    {
        
    }

    [Serializable]
    public class UserData
    {
        public UserVehicleCollection userVehicles;
        public MotorVehicleCollection motorVehicles;
        public TrailerCollection trailers;
        public VariableDefinitionCollection variables;

        public UserData()
        {
            this.userVehicles = new UserVehicleCollection();
            this.motorVehicles = new MotorVehicleCollection();
            this.trailers = new TrailerCollection();
            this.variables = new VariableDefinitionCollection();
        }

        public void RemoveUserVehicle(int id)
        {
            this.userVehicles.RemoveById(id);
        }

        public void RemoveMotorVehicle(int id)
        {
            // The replacement id is taken after the removal. For example, removing 4 while [7, 9]
            // remain moves every user vehicle that pointed at 4 to 7; if none remain, they get 0.
            this.motorVehicles.RemoveById(id);
            // Escollir el primer element que queda com a motorvehicle dels user vehicles pertinents
           
            var nextId = motorVehicles.IsEmpty() ? 0 : motorVehicles.First().id;
            
            foreach (UserVehicle us in userVehicles.Where(us => us.motorVehicleId == id))
            {
                us.motorVehicleId = nextId;
            }
        }

        public void RemoveTrailer(int id)
        {
            this.trailers.RemoveById(id);
            // Every occurrence of the removed trailer id is stripped from each user vehicle's
            // trailer list.
            userVehicles.ForEach(us => {
                    us.trailersId.RemoveAll(id);
                });
        }

        public void RemoveVariable(int id)
        {
            this.variables.RemoveById(id);
            // eliminar el valor de la variable per tots els objectes que la usen
            userVehicles.ForEach(us => us.values.Remove(id));
            motorVehicles.ForEach(mv => mv.values.Remove(id));
            trailers.ForEach(tv => tv.values.Remove(id));
        }

        public void ChangeVariableType(int id, VariableDefinition.VariableType varType)
        {
            VariableDefinition vd = variables.GetById(id);
            vd.VarType = varType;
            // canvia el tipus de la variable als valors que la fan servir
            userVehicles.ForEach(us => us.values.SetType(id, varType));
            motorVehicles.ForEach(mv => mv.values.SetType(id, varType));
            trailers.ForEach(tv => tv.values.SetType(id, varType));
        }

        public void RemoveAll()
        {
            this.userVehicles.Clear();
            this.motorVehicles.Clear();
            this.trailers.Clear();
            this.variables.Clear();
        }
    }

}
