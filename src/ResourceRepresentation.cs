/*
 * Pairs a resource type with the scene object that represents it.
 */
using UnityEngine;

[System.Serializable]
public class ResourceRepresentation
{
	public ResourceTypes ResourceType;
	public GameObject Representation;
}
