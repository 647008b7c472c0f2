/*
 * Gives lazy global access to a single oracle that maps resource types to display GameObjects. On
 * first access it uses one that already exists in the scene, or else it creates one from the
 * "Oracles/ResourceRepresentationOracle" Resources prefab. Lookups scan the configured list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceRepresentationOracle : MonoBehaviour {

    public List<ResourceRepresentation> representations;

    public static ResourceRepresentationOracle _instance;

    public static ResourceRepresentationOracle instance
    {
        get
        {
            if (_instance == null)
            {
                // The scene search only happens while the cache is empty, so later accesses return
                // the stored instance right away.
                _instance = GameObject.FindObjectOfType<ResourceRepresentationOracle>();
                if (_instance == null)
                {
                    _instance = (Instantiate(Resources.Load("Oracles/ResourceRepresentationOracle")) as GameObject).GetComponent<ResourceRepresentationOracle>();
                }
            }
            return _instance;
        }
    }

    public GameObject GetResourceRepresentation(ResourceTypes resourceType)
    {
        // When two entries share a type, the first one in list order wins. A type with no entry
        // gives null, so callers must check the result.
        foreach (ResourceRepresentation representation in representations)
        {
            if (representation.ResourceType == resourceType)
            {
                return representation.Representation;
            }
        }
        return null;
    }
}
