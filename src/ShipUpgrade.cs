/*
 * Stores one ship's upgrade state: its ID, its magnet and movement levels, and a list of weapon
 * upgrade entries. The ID-only constructor takes the starting levels and weapons from the ship
 * prefab, and falls back to level 1 with no weapons when no prefab is found. The level setters
 * look the prefab up again on every assignment to cap the value at its maximum. The weapon list
 * holds at most one entry per weapon ID.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class ShipUpgrade {

    private int _UpgradeForShip;
    private int _MagnetLevel;
    private int _MovementLevel;
    private List<WeaponUpgradeStatus> _Weapons;


    public ShipUpgrade(int RepresentedShip)
    {
        this._UpgradeForShip = RepresentedShip;

        Ship RepresentedShipPrefab = ShipPrefabList.GetShipPrefab(_UpgradeForShip);
        if (RepresentedShipPrefab != null)
        {
            this._MagnetLevel = RepresentedShipPrefab.InitialDropMagnetLevel;
            this._MovementLevel = RepresentedShipPrefab.InitialManeuverabilityLevel;
            if (_Weapons == null)
            {
                this._Weapons = new List<WeaponUpgradeStatus>();   
            }
            if (RepresentedShipPrefab.InitialWeapons != null)
            {
                foreach (WeaponUpgradeStatus status in RepresentedShipPrefab.InitialWeapons)
                {
                    // Each entry is a new object built only from the prefab's weapon ID, so the
                    // prefab's own entries are not shared or changed.
                    _Weapons.Add(new WeaponUpgradeStatus(status.WeaponID));
                }
            }
        }
        else
        {
            this._MagnetLevel = 1;
            this._MovementLevel = 1;            
            this._Weapons = new List<WeaponUpgradeStatus>();
        }
    }

    public ShipUpgrade(int RepresentedShip, int MagnetLevel, int MovementLevel)
    {
        this._UpgradeForShip = RepresentedShip;
        this._MagnetLevel = MagnetLevel;
        this._MovementLevel = MovementLevel;
        this._Weapons = new List<WeaponUpgradeStatus>();
    }

    public ShipUpgrade(int RepresentedShip, int MagnetLevel, int MovementLevel, List<WeaponUpgradeStatus> Weapons)
    {
        this._UpgradeForShip = RepresentedShip;
        this._MagnetLevel = MagnetLevel;
        this._MovementLevel = MovementLevel;
        // The given list is stored as is, so the caller and this object share the same list. A
        // null list makes the weapon methods throw.
        this._Weapons = Weapons;
    }

    public void AddUpgradeForWeapon(int WeaponID, int Level)
    {
        // A weapon that already has an entry is left unchanged, and the new level is dropped.
        if (!HasUpgradeForWeapon(WeaponID))
        {
            _Weapons.Add(new WeaponUpgradeStatus(WeaponID, Level));
        }
    }

    public void AddUpgradeForWeapon(int WeaponID, int Level, int MaximumLevel)
    {
        if (!HasUpgradeForWeapon(WeaponID))
        {
            _Weapons.Add(new WeaponUpgradeStatus(WeaponID, Level));
        }
    }

    public void RemoveUpgradeForWeapon(int WeaponID)
    {
        // Only the first entry with a matching ID is removed. The loop stops right after the
        // removal, because RemoveAt shifts the later indexes.
        for (int i=0;i<_Weapons.Count;i++)
        {
            if (_Weapons[i].WeaponID == WeaponID)
            {
                _Weapons.RemoveAt(i);
                break;
            }
        }

    }

    private bool HasUpgradeForWeapon(int WeaponID)
    {
        foreach(WeaponUpgradeStatus status in _Weapons)
        {
            if (status.WeaponID == WeaponID)
            {
                return true;

            }

        }

        return false;

    }

    public WeaponUpgradeStatus GetUpgradeForWeapon(int WeaponID)
    {
        foreach (WeaponUpgradeStatus status in _Weapons)
        {
            if (status.WeaponID == WeaponID)
            {
                return status;
            }

        }

        return null;
    }

    public int MagnetLevel
    {
        get
        {
            return this._MagnetLevel;
        }
        set
        {
            Ship RepresentedShip = ShipPrefabList.GetShipPrefab(_UpgradeForShip);
            if (RepresentedShip != null)
            {
                // Only the upper bound is enforced. For example, a prefab maximum of 5 turns an
                // assignment of 7 into 5. If the prefab is not found, the assignment is ignored
                // and the old level remains.
                this._MagnetLevel = Mathf.Min(RepresentedShip.MaxDropMagnetLevel, value);
            }
        }
    }

    public int MovementLevel
    {
        get
        {
            return this._MovementLevel;
        }
        set
        {
            Ship RepresentedShip = ShipPrefabList.GetShipPrefab(_UpgradeForShip);
            if (RepresentedShip != null)
            {
                // This uses the same rule as MagnetLevel, capped by MaxManeuverabilityLevel.
                // Values below 1 are stored unchanged.
                this._MovementLevel = Mathf.Min(RepresentedShip.MaxManeuverabilityLevel, value);
            }
        }
    }

    public int WeaponUpgradeCount
    {
        get
        {
            return _Weapons.Count;
        }
    }
}
