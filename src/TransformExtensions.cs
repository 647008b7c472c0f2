using UnityEngine;

/// <summary>
/// Lookups on Transform that the engine does not offer.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// The first descendant of that name, searched depth first, or null.
    /// </summary>
    public static Transform GetChild(this Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.GetChild(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
