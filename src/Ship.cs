/*
 * Holds a ship's configuration: its starting and maximum magnet and maneuverability levels,
 * resource capacities, starting weapons, perk, and its hangar and in-game prefabs. ShipUpgrade
 * reads the levels and the starting weapons.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Ships/Ship")]
public class Ship : MonoBehaviour {
    public string Name;
    public int LocalizedName;
    public int InitialDropMagnetLevel;
    public int MaxDropMagnetLevel;
    public int InitialManeuverabilityLevel;
    public int MaxManeuverabilityLevel;
    public ResourcePacket[] InitialResourceCapacity;
    public ResourcePacket[] MaximumResourceCapacity;
    public WeaponUpgradeStatus[] InitialWeapons;
    public ShipPerk Perk;
    public GameObject HangarPrefab;
    public GameObject GamePrefab;
}
