/*
 * While enabled, every 0.3 seconds it gives each direct child that has children of its own a
 * ControllerChecker and removes that component from children with none; disabling stops the scan.
 */
using System.Collections;
using UnityEngine;

internal class ControllerFinder : MonoBehaviour
{
    public void OnEnable()
    {
        StartCoroutine(FindControllers());
    }

    public void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator FindControllers()
    {
        while (true)
        {
            // The wait comes first, so the first scan runs 0.3 s after enabling.
            yield return new WaitForSeconds(0.3f);

            foreach (Transform child in transform)
            {
                if (child.childCount > 0 && child.GetComponent<ControllerChecker>() == null)
                    child.gameObject.AddComponent<ControllerChecker>();

                if (child.childCount == 0 && child.GetComponent<ControllerChecker>() != null)
                    Destroy(child.GetComponent<ControllerChecker>());
            }
        }
    }
}
