using UnityEngine;

/// <summary>
/// The aim of an enemy's weapons; EnemyActivityController turns it on and off.
/// </summary>
[AddComponentMenu("Scripts/Weapons/Weapon Aim Controller")]
public class WeaponAimController : MonoBehaviour
{
}
