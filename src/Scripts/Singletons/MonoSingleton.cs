/*
 * Keeps one static instance per component type T. Instance finds it in the scene or builds a new
 * GameObject carrying T. Awake registers the component and runs Init, and quitting the application
 * clears the reference.
 */
using UnityEngine;
public abstract class MonoSingleton<T> : MonoBehaviour
	where T : MonoSingleton<T>
{
	private static T m_Instance;
	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance == null)
				{
					Debug.LogWarning("No instance of " + typeof(T) + ", a temporary one is created.");
					m_Instance = new GameObject("_" + typeof(T), typeof (T)).GetComponent<T>();
					if (m_Instance == null)
					{
						Debug.LogError("Problem during the creation of " + typeof(T));
					}
				}
			}
			return m_Instance;
		}
	}
	private void Awake()
	{
		// A second T whose Awake runs while another is registered stays unregistered, and its Init
		// is not called.
		if (m_Instance == null || m_Instance == this)
		{
			m_Instance = this as T;
			m_Instance.Init();
		}
	}
	public virtual void Init()
	{
	}
	private void OnApplicationQuit()
	{
		m_Instance = null;
	}
}
