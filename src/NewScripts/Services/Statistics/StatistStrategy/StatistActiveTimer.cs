/*
 * Measures the total seconds a bus value stays positive. Each rise above zero records Time.time,
 * and each fall back adds the elapsed span to time. OnFinalValue forces a fall so that any
 * interval still open is counted.
 */
using UnityEngine;

public class StatistActiveTimer : Statist
{
    protected bool Value;
    protected bool OldValue;
    protected float InitTime;

    protected float time = 0;

    public StatistActiveTimer(string header, DataBusKey key) : base(header, key) { }

    protected override void OnChangedValue(DataBusObject obj)
    {
        Value = (float)obj.Value > 0 ? true : false;

        if (OldValue != Value)
        {
            if (Value)
            {
                InitTime = Time.time;
            }
            else
            {
                time += Time.time - InitTime;
            }
        }

        OldValue = Value;
    }

    public override void OnFinalValue()
    {
        OnChangedValue(new DataBusObject(_key, 0f));
    }

    public override object GetResponse()
    {
        return time;
    }
}
