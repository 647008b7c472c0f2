using UnityEngine;

public delegate void ResourcePickedUpEventHandler(ResourcePickup pickup);

/// <summary>
/// A world packet whose contents go to a matching-tag owner on contact.
/// </summary>
[RequireComponent(typeof(Rigidbody), typeof(Collider))]
public class ResourcePickup : Pickup
{
	//The resource packet given to the owner when picked up.
	public ResourcePacket Packet;

	// Should the pickup be destroyed when picked up?
	public bool DestroyOnPickup;

	//The only tag that the resource can be picked up by.
	public string PickerTag;

	#region Events

	//Dispatched when the resource packed is picked up.
	//Dispatches the resource type and amount.
	public event ResourcePickedUpEventHandler OnResourcePickedUp;

	#endregion

	#region Public Functions

	//If the target is a resource owner, assign the packet to it.
	public override void OnPicked(Collider other)
	{
		ResourceOwner owner = other.GetComponent<ResourceOwner>();

		if (owner != null)
		{
			// The source object itself can't re-collect its drop. Only the configured picker tag
			// is accepted.
			if (other.gameObject != OriginalSource && other.gameObject.tag == PickerTag)
			{
				// The owner sets Picked when it takes the packet, whichever of the two hears the
				// contact first. This side performs the callback.
				if (OnResourcePickedUp != null)
				{
					OnResourcePickedUp(this);
				}
				// A short delay lets the pickup callbacks finish before the object is removed.
				if (DestroyOnPickup)
				{
					Destroy(gameObject, 0.1f);
				}

			}
		}
	}

	/* Rescales the pickup to have a size based on the logarithm of the
	 * packet's amount. This gives an impression that the pickup contains
	 * different amounts of resources. */
	public void RescalePickup()
	{
		// Amounts up to 100 show at scale 1. For example, 10,000 gives 2, and from 1,000,000
		// upward it is capped at 3.
		float scale = Mathf.Clamp(Mathf.Log10(Packet.Amount) / 2, 1f, 3f);

		//edge case
		if (float.IsNaN(scale))
		{
			scale = 1;
		}

		transform.localScale = new Vector3(scale, scale, scale);

		//scale particles with the cube as well
		ParticleScaler.RecursiveScaleParticleSystem(gameObject, scale);
	}
	#endregion
}
