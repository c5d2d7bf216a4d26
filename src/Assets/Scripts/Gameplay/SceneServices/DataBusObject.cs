// The project's data-bus entry: the key and the last value written under it.
public class DataBusObject
{
    public DataBusObject()
    {
    }

    public DataBusObject(DataBusKey id, object value)
    {
        Id = id;
        Value = value;
    }

    public DataBusKey Id { get; set; }

    public object Value { get; set; }
}
