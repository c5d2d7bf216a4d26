using System.Linq;
using UnityEngine;

public static class ComponentUtils
{
    /// <summary>
    /// Return the first component of type TType that it finds in childrens.
    /// </summary>
    /// <typeparam name="TType">Component type to found.</typeparam>
    /// <param name="includeInactive">A bool to indicates if include or not disabled GameObjects on the search</param>
    /// <returns></returns>
    public static TType GetComponentInChildren<TType>(this Component component, bool includeInactive) where TType : Component
    {
        if (!includeInactive)
        {
            return component.GetComponentInChildren<TType>();
        }
        else
        {
            TType c = component.GetComponent<TType>();
            if (null == c)
            {
                Transform transform = component.transform;
                int numberOFChildrens = transform.childCount;
                for (int childIndex = 0; childIndex < numberOFChildrens; childIndex++)
                {
                    c = transform.GetChild(childIndex).GetComponentInChildren<TType>(true);
                    if (c != null)
                    {
                        break;
                    }
                }
            }

            return c;
        }
    }

    /// <summary>
    /// Returns all the components found that implements TType interface.
    /// </summary>
    public static TType[] GetInterfacesInChildren<TType>(this Component component) where TType : class
    {
        Component[] childrenComponents = component.GetComponentsInChildren<Component>(true);

        return childrenComponents
                .Where(c => c is TType)
                .Cast<TType>()
                .ToArray();
    }

    public static TType[] GetComponents<TType>(this Component component, bool includeDisabled) where TType : Behaviour
    {
        if (includeDisabled)
        {
            return component.GetComponents<TType>();
        }
        else
            return component.GetComponents<TType>().Where(c => c.enabled).ToArray();
    }

}
