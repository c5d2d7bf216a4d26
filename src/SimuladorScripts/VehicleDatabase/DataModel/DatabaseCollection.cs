/*
 * Keeps a list of Item-derived records where each entry gets an integer id and a name that differ
 * from the others', with lookups by id, name and menu key. Create and Duplicate both draw a fresh
 * id from GetUniqueId, which can also avoid ids held outside the list, and a fresh name from
 * GetUniqueName before adding the item. The typed subclasses fix the element type, and
 * UserVehicleCollection also copies the generated name into its key so GetByMenuKey can find it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sirenix.OdinInspector;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class VehicleCollection : DatabaseCollection<Vehicle>
    {

    }

    [Serializable]
    public class MotorVehicleCollection : DatabaseCollection<DataModel.MotorVehicle>
    {

    }


    [Serializable]
    public class TrailerCollection : DatabaseCollection<DataModel.Trailer>
    {

    }

    [Serializable]
    public class UserVehicleCollection : DatabaseCollection<UserVehicle>
    {
        /// <summary>
        /// The key is taken from the name GetUniqueName produced, so a new user vehicle named
        /// "UserVehicle0" is found by GetByMenuKey("UserVehicle0").
        /// </summary>
        public override UserVehicle Create() {
            var item = base.Create();
            item.key = item.name;
            return item;
        }

        public UserVehicle GetByMenuKey(string menuKey) {
            return this.FirstOrDefault(us => us.key == menuKey);
        }
    }

    [Serializable]
    public class DatabaseCollection<T> : ListWrapper<T> where T : Item, new()
    {
        public virtual T Create()
        {
            return Create(GetIds());
        }

        /// <summary>
        /// othersId reserves ids used outside this list, and the new item is always appended at the
        /// end.
        /// </summary>
        public T Create(IEnumerable<int> othersId)
        {
            T item = new T();
            item.id = GetUniqueId(othersId);
            item.name = GetUniqueName();

            T result = item;

            this.Add(result);
            return result;
        }

        // duplica el element
        // l'ubica just després
        // li assigna un id únic
        // i li assigna un nom únic
        public bool Duplicate(int index)
        {
            return Duplicate(index, GetIds());
        }

        /// <summary>
        /// The clone's name starts from the source's name, so duplicating "Truck2" yields "Truck3"
        /// if that is free. After Add the clone sits in the last slot, and Swap is then called with
        /// the slot right after the source and that last slot.
        /// </summary>
        public bool Duplicate(int index, IEnumerable<int> othersId)
        {
            if (!IsIndexValid(index)) return false;

            var toClone = this[index];

            var clon = new T();
            clon.Copy(toClone);
            clon.id = GetUniqueId(othersId);
            clon.name = GetUniqueName(clon.name);

            this.Add(clon);
            var indexFrom = index + 1;
            var indexTo = Count - 1;
            Swap(indexFrom, indexTo);

            return true;
        }

        public T GetByName(string name)
        {
            return this.FirstOrDefault(item => item.name == name);
        }

        public T GetById(int id)
        {
            return this.FirstOrDefault(item => item.id == id);
        }

        public bool ContainsId(int id)
        {
            return GetIds().Contains(id);
        }

        /// <summary>
        /// Evaluated lazily, one id at a time; an id with no match gives the default of T in its
        /// place rather than being skipped.
        /// </summary>
        public IEnumerable<T> GetByIds(IEnumerable<int> ids)
        {
            return ids.Select(id => GetById(id));
        }

        public IEnumerable<int> GetIds()
        {
            return this.Select(item => item.id);
        }

        public T GetFirstExceptIds(IEnumerable<int> ids)
        {
            return this.list.FirstOrDefault(item => ids.All(id => item.id != id));
        }

        public bool RemoveById(int id)
        {
            var item = GetById(id);
            return Remove(item);
        }

        public int FindIndexById(int id)
        {
            return this.FindIndex(item => item.id == id);
        }


        /// <summary>
        /// Returns the smallest non-negative integer not taken by this list or othersId. With taken
        /// ids {0,1,3} the loop stops at i=2; with {0,1,2} every i below Length is taken, so the
        /// last line gives Max()+1 = 3. Only values below the count of taken ids need testing,
        /// since n ids cannot fill more than n slots.
        /// </summary>
        public int GetUniqueId(IEnumerable<int> othersId)
        {
            var takenIds = GetIds().Concat(othersId).ToArray();

            if (!takenIds.Any())
                return 0;

            for (int i = 0; i < takenIds.Length; i++)
            {

                bool isIdUnique = true;
                for (int j = 0; j < takenIds.Length; j++)
                {

                    if (takenIds[j] == i)
                    {
                        isIdUnique = false;
                        break;
                    }
                }
                if (isIdUnique)
                {
                    return i;
                }
            }

            
            return takenIds.Max() + 1;
        }

        public int GetUniqueId()
        {
            return GetUniqueId(Enumerable.Empty<int>());
        }

        public bool IsNameUnique(string name)
        {
            return this.All(item => item.name != name);
        }

        public string GetUniqueName()
        {
            return GetUniqueName(typeof(T).Name + "0");
        }

        /// <summary>
        /// Recurses until the name is free: a trailing number is read and incremented, so
        /// "Trailer0" becomes "Trailer1" and "Car09" becomes "Car10", while a name with no trailing
        /// digits gets "0" appended first.
        /// </summary>
        public string GetUniqueName(string name)
        {
            if (!IsNameUnique(name))
            {
                var pattern = @"(\d+)$";
                var regex = new Regex(pattern, RegexOptions.CultureInvariant);
                var match = regex.Match(name);

                if (match.Success)
                {
                    name = Regex.Replace(name, pattern, m =>
                    {
                        var num = Convert.ToInt32(m.Groups[1].Value);
                        return (num + 1).ToString();
                    });
                    return GetUniqueName(name);
                }
                else
                {
                    return GetUniqueName(name + "0");
                }
            }
            return name;
        }

        public string[] NameToStringArray()
        {
            return this.Select(item => item.name).ToArray();
        }

        public DatabaseCollection<TX> CastItem<TX>() where TX : Item, new()
        {
            DatabaseCollection<TX> r = new DatabaseCollection<TX>();
            foreach (TX c in this.Cast<TX>())
            {
                r.Add(c);
            }
            return r;
        }
    }
}
