/*
 * Singleton that polls the registered WS objects every half second and drops each one once its
 * CheckResponse returns true. The list is static, so registrations are shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WSManager : MonoSingleton<WSManager> 
{
    private const float m_UpdateDelay = 0.5f; //seconds

    private static List<WS> m_WSs = new List<WS>();

    public override void Init()
    {
        if (!MonoSingleton<WSManager>.Instance)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        StartCoroutine(UpdateCoroutine());
    }

    public void Register(WS ws)
    {
        m_WSs.Add(ws);
    }

    public int remainingTask
    {
        get 
        {
            // The count of registered objects still waiting for CheckResponse to return true.
            return m_WSs.Count;
        }
    }

    IEnumerator UpdateCoroutine() 
	{
        while (true)
        {
            // Finished entries are gathered first and removed after the scan, so the list is never
            // changed while it is being indexed.
            List<WS> wssToDelete = new List<WS>();

            for (int i = 0; i < m_WSs.Count; i++)
            {
                if (m_WSs[i].CheckResponse())
                {
                    wssToDelete.Add(m_WSs[i]);
                }
            }

            for (int i = 0; i < wssToDelete.Count; i++)
            {
                if (m_WSs.Contains(wssToDelete[i])) m_WSs.Remove(wssToDelete[i]);
            }

            yield return new WaitForSeconds(m_UpdateDelay);            
        }
    }

    public override string ToString()
    {
        return "[WSManager] Pending elements:" + m_WSs.Count;
    }
}
