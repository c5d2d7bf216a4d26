using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using UnityEngine;
using Zenject;

using TellaDor.Services.Registry;
// The project's IRegistryService: the public surface of RegistryService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IRegistryService : IGlobalService
    {
        bool Add(GameObject identity);
        bool Add(GameObject identity, RegistryType type);
        bool Add(RegistrableIdentity identity);
        void Remove(GameObject value, RegistryType type);
        void Remove(RegistrableIdentity value, RegistryType type);
        GameObject GetGameObjectByGUID(string guid, RegistryType type);
        void ClearRegister();
        void CleanNulls();
        void AddRange(List<RegistrableIdentity> listToRegister);
        void ApplyToNet();
    }
}
