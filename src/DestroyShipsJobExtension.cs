using UnityEngine;
using System.Xml;

/// <summary>
/// Counts the ships destroyed (of ShipName, or any when empty) towards RequiredShips. The count is
/// saved with the job as a DestroyedShips element with ShipName and Count attributes.
/// </summary>
[AddComponentMenu("Scripts/Job System/Destroy Ships Job Extension")]
public class DestroyShipsJobExtension : BaseJobExtension, ISaveableJob {
    public string ShipName = string.Empty;
    public int RequiredShips;

    private int _DestroyedShips;

    //Broadcast by NpcShipData to every job's object
    private void OnShipDestructed(NpcShipData Ship) {
        if (string.IsNullOrEmpty(ShipName) || Ship.Name == ShipName) {
            _DestroyedShips++;
        }
    }

    #region ISaveableJob
    public void GetSaveData(ref XmlWriter writer) {
        writer.WriteStartElement("DestroyedShips");
        writer.WriteAttributeString("ShipName", ShipName ?? string.Empty);
        writer.WriteAttributeString("Count", _DestroyedShips.ToString());
        writer.WriteEndElement();
    }

    //Takes the count of the element saved for this ShipName; none found leaves 0
    public void LoadData(XmlReader reader) {
        _DestroyedShips = 0;
        while (reader.ReadToFollowing("DestroyedShips")) {
            if (reader.GetAttribute("ShipName") == (ShipName ?? string.Empty)) {
                int.TryParse(reader.GetAttribute("Count"), out _DestroyedShips);
                return;
            }
        }
    }
    #endregion

    #region Overrides
    protected override void OnInitializeJobExtension() {
    }

    protected override string OnGetJobDescription() {
        return Localization.GetLocalization(_LocalizedDescription);
    }

    protected override void GetDataForRewardCalculation(out float CurrentAmount, out int RequiredAmount) {
        CurrentAmount = _DestroyedShips;
        RequiredAmount = RequiredShips;
    }
    #endregion
}
