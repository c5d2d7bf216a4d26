using System.Collections.Generic;

// The project's two-key table: each value is reachable by its primary key or by its sub key (e.g. a wind direction
// and its menu name), and either key gives the other.
public class MultiKeyDictionary<TPrimary, TSub, TValue>
{
    private readonly Dictionary<TPrimary, TValue> values = new Dictionary<TPrimary, TValue>();
    private readonly Dictionary<TSub, TPrimary> primaryBySub = new Dictionary<TSub, TPrimary>();
    private readonly Dictionary<TPrimary, TSub> subByPrimary = new Dictionary<TPrimary, TSub>();

    public void Add(TPrimary primaryKey, TSub subKey, TValue value)
    {
        values.Add(primaryKey, value);
        primaryBySub.Add(subKey, primaryKey);
        subByPrimary.Add(primaryKey, subKey);
    }

    public TValue this[TPrimary primaryKey]
    {
        get { return values[primaryKey]; }
    }

    public TValue this[TSub subKey]
    {
        get { return values[primaryBySub[subKey]]; }
    }

    public TPrimary GetPrimaryKey(TSub subKey)
    {
        return primaryBySub[subKey];
    }

    public TSub GetSubKey(TPrimary primaryKey)
    {
        return subByPrimary[primaryKey];
    }

    public void Clear()
    {
        values.Clear();
        primaryBySub.Clear();
        subByPrimary.Clear();
    }
}
