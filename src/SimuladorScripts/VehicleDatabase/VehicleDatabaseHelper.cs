/*
 * Returns the string list that ReflectionUtils.GetAllStaticFields<string> builds from the MenuKey
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor;


namespace VehicleDatabase
{
    using VehicleDatabase.DataModel;

    public static class VehicleDatabaseHelper
    {
        public static List<string> GetAllMenuKeys()
        {
            return ReflectionUtils.GetAllStaticFields<string>(typeof(MenuKey));
        }
    }
}
