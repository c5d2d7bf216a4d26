using System;
using System.Xml;
using System.Xml.Serialization;

namespace TellaDor.Services
{
/// <summary>
/// Product declaration class, located in an xml in each product directory.
/// This class has all information needed to load the services on the product.
/// </summary>
[XmlRoot("product")]
public class ProductDeclaration
{
	[XmlAttribute]
	public string code;
    [XmlArrayItem(Type = typeof(FactoryInfo))]
    public FactoryInfo[] factories;
    [XmlArrayItem(Type = typeof(PrefabServiceInfo))]
    [XmlArrayItem(Type = typeof(POServiceInfo))]
    public ServiceInfo[] services;
}

/// <summary>
/// A class that defines a service Factory.
/// </summary>
public class FactoryInfo
{
    //Default declared factories
    public const string DEFAULT_PO_FACTORY = "TellaDor.Services.IPOServiceFactory";
    public const string DEFAULT_PREFAB_FACTORY = "TellaDor.Services.IPrefabServiceFactory";

    [XmlAttribute]
    public String factoryId;
    [XmlAttribute]
    public String factoryImpl;

    public FactoryInfo() { }

    public FactoryInfo(string factoryId,string factoryImpl)
    {
        this.factoryId = factoryId;
        this.factoryImpl = factoryImpl;
    }
}

/// <summary>
/// Service info class.
/// Implemented in POServiceInfo and PrefabServiceInfo for each service declared type.
/// </summary>
public abstract class ServiceInfo
{
    #region Protected members
    protected string m_stype;
    protected Type m_rtype;
    protected TellaDor.Log.IExtendedLogger logger = TellaDor.Log.LogManager.Instance.GetLogger();
    #endregion

    /// <summary>
    /// Xml Attributes to define the service info
    /// </summary>
    #region XmlAttributes and Properties
    [XmlAttribute("type")]
    public string stype
    {
        get
        {
            return m_stype;
        }
        set
        {
            m_stype = value;
        }
    }

    [XmlAttribute]
    public string impl;

    [XmlAttribute]
    public bool lazy;

    [XmlIgnore]
    public Type rtype
    {
        get
        {
            //Create the type
            if (m_rtype == null)
            {
                m_rtype = Type.GetType(stype);
            }
            return m_rtype;
        }
    }
    #endregion

    /// <summary>
    /// Factory key to retrieve the service.
    /// Implemented in POService and PrefabService classes.
    /// </summary>
    #region Abstract Members
    /// <summary>
    /// Retrieve the factory key for each service declaration type.
    /// </summary>
    public abstract string factoryKeyName
    {
        get;
    }
    #endregion

    #region Constructor/Destructor
    /// <summary>
    /// Constructor
    /// </summary>
    public ServiceInfo() { }
    /// <summary>
    /// Constructor
    /// </summary>
    public ServiceInfo(string type, string impl)
    {
        this.stype = type;
        this.impl = impl;
    }
    #endregion

    #region Public Override Methods

    public override string ToString()
    {
        return "ServiceInfo: [" + stype + "] impl [" + impl + "]";
    }
    #endregion
}

/// <summary>
/// POServiceInfo class.
/// </summary>
public class POServiceInfo : ServiceInfo
{
    #region Public Constructors
    public POServiceInfo() { }

    public POServiceInfo(string type, string impl) : base(type, impl){}

    public POServiceInfo(string type, string impl, bool lazy) : base(type, impl) { this.lazy = lazy; }
    #endregion

    #region Public Overloaded Methods
    public override string factoryKeyName
    {
        get { return FactoryInfo.DEFAULT_PO_FACTORY; }
    }
    #endregion
}

/// <summary>
/// PrefabServiceInfo class.
/// </summary>
public class PrefabServiceInfo : ServiceInfo
{
    [XmlAttribute]
    public bool isReference;
    [XmlAttribute]
    public string prefabPath;

    #region Public Constructors
    public PrefabServiceInfo() { }

    public PrefabServiceInfo(string type, string impl) : base(type, impl) { }

    public PrefabServiceInfo(string type, string impl, bool isReference)
        : base(type, impl)
    {
        this.isReference = isReference;
        this.prefabPath = null;
        this.lazy = true;
    }

    public PrefabServiceInfo(string type, string impl, string prefabPath)
        : base(type, impl)
    {
        this.isReference = false;
        this.prefabPath = prefabPath;
        this.lazy = false;
    }
    #endregion

    #region Public Overloaded Methods
    public override string factoryKeyName
    {
        get { return FactoryInfo.DEFAULT_PREFAB_FACTORY; }
    }
    public override string ToString()
    {
        return "PrefabServiceInfo: [" + stype + "] impl [" + impl + "] prefab [" + prefabPath + "] ref [" + isReference + "]";
    }
    #endregion
}
}
