/// <summary>
/// A weapon of a ship and its upgrade level.
/// </summary>
[System.Serializable]
public class WeaponUpgradeStatus
{
    public int WeaponID;
    public int Level;

    //The default status: level 1
    public WeaponUpgradeStatus(int WeaponID) : this(WeaponID, 1)
    {
    }

    public WeaponUpgradeStatus(int WeaponID, int Level)
    {
        this.WeaponID = WeaponID;
        this.Level = Level;
    }
}
