/*
 * Base class for a fingerprint reader component held as a static singleton that survives scene
 * loads. Static methods forward to the subclass's abstract members and return null or false while
 * no instance exists. They also expose the two protected strings that a subclass fills after a
 * read.
 */
using UnityEngine;
public abstract class CFingerPrintReader : MonoBehaviour {
    protected string textFIR = null;
    protected string base64WSQ = null;

    private static CFingerPrintReader m_Singleton;
    void Start () {}
    void Update () {}

    public static CFingerPrintReader GetSingleton()
    {
        return m_Singleton;
    }

    void Awake()
    {
        // Unity's object test also treats a destroyed singleton as absent; a duplicate removes
        // only this component, not its game object.
        if(!m_Singleton)
        {
            m_Singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(this);
    }

    // STATIC
    public static string GetFingerCode() {
        if (!m_Singleton)
            return null;
        else
            return GetSingleton().NonStaticGetFingerCode();
    }
    public static bool ReadFingerprint() {
        if (!m_Singleton)
            return false;
        else
            return GetSingleton().NonStaticReadFingerprint();
    }
    public static string GetTextFIR() {
        return m_Singleton ? m_Singleton.textFIR : null;
    }
    public static string GetBase64WSQ() {
        return m_Singleton ? m_Singleton.base64WSQ : null;
    }

    // VIRTUAL
    public abstract string NonStaticGetFingerCode();
    public abstract bool NonStaticReadFingerprint();
    public abstract bool IsWorking();
}
