/*
 * Base for statistics fed by a single data bus key. Subclasses update their state in
 * OnChangedValue and report it in GetResponse, while the base stores the header, key and locution,
 * subscribes and unsubscribes, and renders the result as an XML element named after the header.
 */
using System.Globalization;
using System;
using TellaDor.Services;

public abstract class Statist
{
    protected IDataBusService busService;

    protected string _header;
    protected DataBusKey _key;
    protected string _locution;
    protected bool _inResultsScreen;

    protected abstract void OnChangedValue(DataBusObject obj);
    public abstract object GetResponse();

    #region getters
    public string Header
    {
        get
        {
            return _header;
        }
    }
    public string Locution
    {
        get
        {
            return _locution;
        }
    }
    public bool InResultsScreen
    {
        get
        {
            return _inResultsScreen;
        }
    }
    #endregion

    #region constructors
    /// <summary>
    /// Fields a constructor does not take stay at their defaults.
    /// </summary>
    public Statist(string header)
    {
        this._header = header;
    }

    public Statist(string header, DataBusKey key)
    {
        this._header = header;
        this._key = key;
    }

    public Statist(string header, DataBusKey key, string locution)
    {
        this._header = header;
        this._key = key;
        this._locution = locution;
    }
    public Statist(string header, DataBusKey key, string locution, bool inResultsScreen)
    {
        this._header = header;
        this._key = key;
        this._locution = locution;
        this._inResultsScreen = inResultsScreen;
    }

    #endregion

    public virtual void OnFinalValue()
    {
    }

    /// <summary>
    /// The service is stored even when null, but the handler is registered only with a non-null
    /// service.
    /// </summary>
    public virtual void SubscribeBus(IDataBusService busService)
    {
        this.busService = busService;
        if (ObjectUtil.IsNotNull(busService))
        {
            busService.SubscribeOnChangeValue(_key, OnChangedValue);
        }
    }

    /// <summary>
    /// Uses the service stored by SubscribeBus, so SubscribeBus must have run with a non-null
    /// service first.
    /// </summary>
    public virtual void OnDisable() 
    {
        busService.UnsubscribeOnChangeValue(_key, OnChangedValue);
    }

    public virtual string BuildXmlNode()
    {
        // The header is used as the tag name, so header "Speed" with response 3 gives
        // "<Speed>3</Speed>".
        return "<" + _header + ">" + Convert.ToString(GetResponse(), CultureInfo.InvariantCulture) + "</" + _header + ">";
    }
}
