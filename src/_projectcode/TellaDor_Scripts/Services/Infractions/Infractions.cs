/*
 * Holds the infraction ids enabled in the current exercise; ids are added one at a time and read
 * back as an array. Initialize must run before adding or reading, because the list is created only
 * there. OnDestroy clears the list and drops it.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using TellaDor.Log;
using TellaDor.Services;

namespace TellaDor.Services
{
public class Infractions : MonoBehaviour
{
    private static IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger(); //Log4 Initialitzation
    private static string logTag = "Infractions";
    private int infractionsTypeCount = 0;

    /// <summary>
    /// Lista de infraciones que están activas en el ejercicio actual.
    /// </summary>
    private List<TellaDor.Services.Infraction.InfractionId> _infractionsList;

    public void Initialize()
    {
        _infractionsList = new List<TellaDor.Services.Infraction.InfractionId>();
    }

    public int InfractionsTypeCount
    {
        get { return this.infractionsTypeCount; }
        // The assigned value is ignored and the count only goes up by one, so setting 5 on a count
        // of 0 leaves 1.
        set 
        {
            this.infractionsTypeCount++;
        }
    }

    public TellaDor.Services.Infraction.InfractionId[] InfractionsEnabled
    {
        // ToArray makes a new array, so callers who change it do not alter the stored list.
        get { return _infractionsList.ToArray(); }
    }

    public void AddInfractionEnabled(TellaDor.Services.Infraction.InfractionId infractionId)
    {
        _infractionsList.Add(infractionId);
    }

    void OnDestroy()
    {
        _infractionsList.Clear();
        _infractionsList = null;
    }
}
}
