/*
 * Keeps three lists of GameObjects: network, replay and training-manager. Each object is placed in
 * the lists that match the types on its RegistrableIdentity. GlobalInitialization registers each
 * network-list object with the network service as spawnable, then marks the service ready and
 * raises OnServiceReady. Objects are added through Add and taken out per type through Remove.
 */
using TellaDor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Registry {
  public class RegistryService : MonoBehaviour, IRegistryService {

    [Inject]
    private INetworkService netService;

    public string ServiceName { get { return this.GetType().ToString(); } }
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    [SerializeField]
    public List<GameObject> NetworkRegistry = new List<GameObject>();
    [SerializeField]
    public List<GameObject> ReplayRegistry = new List<GameObject>();
    [SerializeField]
    public List<GameObject> TrainingManagerRegistry = new List<GameObject>();

    public void GlobalInitialization() {
      ApplyToNet();
      IsServiceReady = true;
      OnServiceReady?.Invoke(this);
    }

    public bool Add(GameObject identity) {
      if (identity == null)
        return false;
      // An object without a RegistrableIdentity makes GetComponent return null, so this returns
      // false.
      return Add(identity.GetComponent<RegistrableIdentity>());
    }

    public bool Add(GameObject identity, RegistryType type) {
      // GetOrAddComponent attaches an identity when the object has none, so the type is always
      // recorded before registering.
      RegistrableIdentity value = identity.GetOrAddComponent<RegistrableIdentity>();
      value.AddRegistryType(type);
      return Add(value);
    }

    public bool Add(RegistrableIdentity identity) {
      if (identity.IsNull())
        return false;

      // The result is true if the object went into at least one list. An object already in every
      // matching list gives false.
      bool added = false;

      if (identity.IsRegistredOnType(RegistryType.Network))
        added |= Register(NetworkRegistry, ((Component)identity).gameObject);

      if (identity.IsRegistredOnType(RegistryType.Replay))
        added |= Register(ReplayRegistry, ((Component)identity).gameObject);

      if (identity.IsRegistredOnType(RegistryType.TrainingManager))
        added |= Register(TrainingManagerRegistry, ((Component)identity).gameObject);

      return added;
    }

    bool Register(List<GameObject> listToAdd, GameObject goToAdd) {
      // Duplicates are skipped, so each GameObject appears at most once per list.
      if (listToAdd.Contains(goToAdd))
        return false;
      listToAdd.Add(goToAdd);

      return true;
    }

    public void Remove(GameObject value, RegistryType type) {
      Remove(value.GetComponent<RegistrableIdentity>(), type);
    }

    public void Remove(RegistrableIdentity value, RegistryType type) {
      // RegistryType.None matches no list, so only the identity's Types changes in that case.
      if (type == RegistryType.Network)
        NetworkRegistry.Remove(((Component)value).gameObject);

      if (type == RegistryType.Replay)
        ReplayRegistry.Remove(((Component)value).gameObject);

      if (type == RegistryType.TrainingManager)
        TrainingManagerRegistry.Remove(((Component)value).gameObject);

      value.RemoveRegistryType(type);
      // When the last type is gone the identity component itself is destroyed. Passing true to
      // DestroyImmediate lets this work on asset objects too.
      if (value.Types.Count == 0)
        DestroyImmediate(value, true);
    }

    public GameObject GetGameObjectByGUID(string guid, RegistryType type) {
      if (type == RegistryType.Network)
        return GetGameObjectByGUIDFromList(NetworkRegistry, guid);
      else if (type == RegistryType.Replay)
        return GetGameObjectByGUIDFromList(ReplayRegistry, guid);
      else if (type == RegistryType.TrainingManager)
        return GetGameObjectByGUIDFromList(TrainingManagerRegistry, guid);

      return null;
    }

    private GameObject GetGameObjectByGUIDFromList(List<GameObject> list, string guid) {
      // This is a linear search that returns the first object whose GUID matches, or null. Every
      // entry needs a RegistrableIdentity component.
      return list.FirstOrDefault(go => go.GetComponent<RegistrableIdentity>().GUID == guid);
    }

    public void ClearRegister() {
      NetworkRegistry.Clear();
      ReplayRegistry.Clear();
      TrainingManagerRegistry.Clear();
    }

    public void CleanNulls() {
      // Destroyed objects stay in the lists as null-equal entries until this runs.
      NetworkRegistry.RemoveAllNulls();
      ReplayRegistry.RemoveAllNulls();
      TrainingManagerRegistry.RemoveAllNulls();
    }

    public void AddRange(List<RegistrableIdentity> listToRegister) {
      foreach (var identity in listToRegister) {
        this.Add(identity);
      }
    }

    public void ApplyToNet() {
      foreach (var go in NetworkRegistry) {
        netService.RegisterSpawnableObject(go);
      }
    }

    public static RegistryService GetRegistry() {
      // Loads the asset named RegistryService from Resources and returns the component on that
      // loaded asset.
      return Resources.Load<GameObject>(nameof(RegistryService)).GetComponent<RegistryService>();
    }
  }
}
