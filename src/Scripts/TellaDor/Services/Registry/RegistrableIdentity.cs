/*
 * A Unity component that gives a GameObject a GUID and the list of registry types it belongs to,
 * and it is what RegistryService reads. Two identities count as equal when their GUIDs match.
 * ExecuteInEditMode makes Awake run in the editor as well as at play time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Registry {
  [ExecuteInEditMode, DisallowMultipleComponent]
  public class RegistrableIdentity : MonoBehaviour, IEquatable<RegistrableIdentity> {

    [SerializeField]
    public string GUID;
    [SerializeField]
    public List<RegistryType> Types = new List<RegistryType>();
    [SerializeField]
    public int InstanceID;

    public string RegistrableID
    {
      get { return GUID; }
    }

    public bool Equals(RegistrableIdentity other) {
      // This uses Unity's overloaded ==, so a destroyed component also compares as null here.
      if (other == null)
        return false;
      return this.RegistrableID == other.RegistrableID;
    }

    public bool IsRegistredOnType(RegistryType type) {
      return Types.Contains(type);
    }

    public void AddRegistryType(RegistryType type, bool checkNet = true) {
      Types.Add(type);
      // Adding a type that is already present creates a duplicate, which RemoveRepeated then
      // collapses.
      RemoveRepeated();
    }

    public void RemoveRegistryType(RegistryType type) {
      Types.Remove(type);
    }

    void Awake() {
      InstanceID = GetHashCode();
    }

    /// <summary>
    /// For example, [Network, Replay, Network] has two Network entries. They are all removed and
    /// one is appended, giving [Replay, Network], so the order of Types can change.
    /// </summary>
    private void RemoveRepeated() {
      foreach (RegistryType type in Enum.GetValues(typeof(RegistryType))) {
        if (Types.Count(v => v == type) > 1) {
          Types.RemoveAll(v => v == type);
          Types.Add(type);
        }
      }
    }
    /// <summary>
    /// Returns true only when every RegistryType value except None appears in Types. With an empty
    /// list it returns false as soon as it checks the first such value.
    /// </summary>
    public bool HasAll() {
      List<RegistryType> all = EnumUtils.GetValues<RegistryType>().ToList();
      all.Remove(RegistryType.None);
      foreach (var typeValue in all) {
        bool contains = false;
        foreach (var type in Types) {
          if(type == typeValue)
            contains = true;
        }

        if (!contains)
          return false;
      }
      return true;
    }
  }
}
