using UnityEngine;

//A packet holding resource type and amount of the packed resource.
//Created because the same storage system is used in many different places
//(destruction info is one of them)
[System.Serializable]
public class ResourcePacket
{
	//Resource type contained
	public ResourceTypes ResourceType;

	//Amount of the resource contained
	public int Amount;

	//Constructor giving direct input values
	public ResourcePacket(ResourceTypes resType, int amount)
	{
		ResourceType = resType;
		Amount = amount;
	}
}
