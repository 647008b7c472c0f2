/*
 * Gives static access to the Ship prefab list stored at the Resources path "Ships/shipPrefabList".
 * It does so by passing that path to the generic BasePrefabList lookups, both for fetching a
 * prefab by ID and for counting the prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Ships/Ship Prefab List")]
public class ShipPrefabList : BasePrefabList<Ship> 
{
    public static Ship GetShipPrefab(int ShipPrefabID)
    {
        return BasePrefabList<Ship>.GetPrefab(ShipPrefabID, ShipPrefabList.GetResourcePath());
    }

    private static string GetResourcePath()
    {
        return "Ships/shipPrefabList";
    }

    public static int PrefabListLength
    {
        get
        {
            return BasePrefabList<Ship>.GetPrefabListLength(ShipPrefabList.GetResourcePath());
        }
    }

}
