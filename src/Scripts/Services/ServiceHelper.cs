/*
 * Holds an integer per service type in a dictionary, created with room for as many entries as the
 * scene initialization order lists.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    public class ServiceHelper : IDisposable
    {
        private Dictionary<Type, int> InstanceCounter;

        public ServiceHelper()
        {
            InstanceCounter = new Dictionary<Type, int>(ServicesInitializationList.SceneInitializationOrder.Count);
        }

        public int AddInstance(IService service)
        {
            return 1;
        }

        public bool HasBeenInstancedPreviously(IService service)
        {
            return false;
        }

        public int GetInstanceCounter(IService service)
        {
            return default(int);
        }

        public void Dispose()
        {
            InstanceCounter.Clear();
            // With the field null, a second Dispose or any later use of the table throws
            // NullReferenceException.
            InstanceCounter = null;
        }
    }
}
