using Perception;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GameObject component to save a dynamic list of Tags.
/// The component only allows one component for GameObject instance
/// and should be removed when no tags from the list exist.
///
/// <seealso cref="MultiTagUtils"/>
/// </summary>
[DisallowMultipleComponent]
public class MultiTag : MonoBehaviour
{
    /// <summary>
    /// Internal list of tags.
    /// </summary>
    [SerializeField]
    List<Tags> tags = new List<Tags>();
    
    /// <summary>
    /// Instance of the internal list of tags.
    /// The property only has the getter and not the setter.
    /// </summary>
    public List<Tags> Tags
    {
        get { return tags; }
    }

    /// <summary>
    /// Checks if the list of tags have added the parameter tag.
    /// </summary>
    /// <param name="tag">Tag to check.</param>
    /// <returns>True if the list contains the tag. False in any other case.</returns>
    public bool ContainsTag(Tags tag)
    {
        return this.Tags.Contains(tag);
    }

    /// <summary>
    /// Adds the tag to the list if the tag doesn't exist. 
    /// 
    /// If the tag already exist, it won't be added to the list.
    /// </summary>
    /// <param name="tag">Tag to add.</param>
    public void AddTag(Tags tag)
    {
        if (!ContainsTag(tag))
            tags.Add(tag);
    }
}
