/*
 * Registers with the Destructable found on this object or its children when the object starts.
 * When that Destructable is destroyed, it sends an "OnShipDestructed" message to every BaseJob in
 * the scene, passing this component along.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Ships/Npc Ship Data")]
public class NpcShipData : MonoBehaviour {
    public string Name;
    public int LocalizedName;

	// Use this for initialization
	void Start () {
        Destructable attachedDestructable = GetComponentInChildren<Destructable>();
        if (attachedDestructable != null)
        {
            // Without this subscription OnDestruction never runs, and jobs are never told that
            // this ship died.
            attachedDestructable.OnDestruction += OnDestruction;
        }
	}
	
    private void OnDestruction(Destructable Source)
    {
        BaseJob[] jobs = GameObject.FindObjectsOfType<BaseJob>();
        foreach (BaseJob job in jobs)
        {
            // BroadcastMessage reaches the job and all of its children, and DontRequireReceiver
            // lets jobs that have no such handler ignore the call without an error.
            job.BroadcastMessage("OnShipDestructed", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
