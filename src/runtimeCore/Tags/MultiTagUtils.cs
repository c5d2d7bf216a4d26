using Perception;
using UnityEngine;

/// <summary>
/// Extension methods for using <see cref="UnityEngine.GameObject"/> extending the capability of tags.
/// <seealso cref="MultiTag"/>
/// </summary>
public static class MultiTagUtils
{
    /// <summary>
    /// Checks if the specified value has the specified tag.
    /// 
    /// The implemented logic is to go up in the hierarchy until the tag is found.
    /// If the object doesn't have any tag will return false.
    /// If the tag is found in any parent, the function will return true.
    /// </summary>
    /// <param name="go">The GameObject to verify. Cannot be null.</param>
    /// <param name="tagToCheck">The tag to look for.</param>
    /// <returns>True if the GameObject has the tag. False if the GameObject hasn't the tag.</returns>
    public static bool HasTag(this GameObject go, Tags tagToCheck)
    {
        MultiTag multiTag = FindMultiTagComponent(go);
        // GetComponentInParent starts at the object itself. When the nearest MultiTag lacks the
        // tag, the search resumes from that component's parent, so MultiTags higher up are also
        // checked. A null parent ends the walk with false.
        while (multiTag != null && !multiTag.Tags.Contains(tagToCheck))
            multiTag = multiTag.transform.parent != null ? FindMultiTagComponent(multiTag.transform.parent.gameObject) : null;
        return multiTag != null;
    }

    private static MultiTag FindMultiTagComponent(GameObject gameObject)
    {
        return gameObject.GetComponentInParent<MultiTag>();
    }
}
