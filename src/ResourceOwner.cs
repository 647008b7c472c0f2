using UnityEngine;
using System.Collections.Generic;

public delegate void ResourcePickupEventHandler(ResourceOwner picker, ResourcePickup pickup);
public delegate void ResourceLostEventHandler(ResourceOwner owner);

/// <summary>
/// Holds a resource haul for an object. It takes in pickups from other tags and scatters the haul
/// as pickups when destroyed.
/// </summary>
public class ResourceOwner : MonoBehaviour
{
    #region Fields

    public ResourcePickupNotificationGUI ResourcePickupGuiPrefab;

    //What resources the object bears
    public ResourceStorage ResourceHaul;

    //An apparent collider, in case the ship has a child with a box collider with a sphere collider as a child.
    [SerializeField]
    private CameraAlignedCollider ApparentCollider;

    //Should the object release resources after being destroyed?
    public bool ReleaseResourcesAfterDeath = true;

    #endregion

    #region Events

    public event ResourcePickupEventHandler OnResourcePickup;
    public event ResourceLostEventHandler OnResourceLost;

    #endregion

    #region Unity Functions

    //By default, do nothing.
    void Start()
    {
        // Picking up is routed through the event, so other listeners can observe each pickup.
        OnResourcePickup += ResourcePickup;

        Destructable destr = GetComponent<Destructable>();

        if (destr != null)
        {
            destr.OnDestruction += ReleaseResources;
        }
    }

    void OnGUI()
    {
    }

    //At each collision, prove that the other object is a resource provider and
    //it's not from the same team, and if so, feed resources to the owner.
    void OnTriggerEnter(Collider other)
    {
        //get component
        ResourcePickup pickup = other.GetComponent<ResourcePickup>();

        if (pickup != null)
        {
            // Same-tag pickups are ignored, so a ship can't collect its own dropped resources.
            // A pickup is taken once: one that stays or touches again adds nothing more.
            if (pickup.tag != tag && !pickup.Picked)
            {
                pickup.Picked = true;

                // The sound plays only when there are subscribers. The notification is shown
                // either way.
                if (OnResourcePickup != null)
                {
                    OnResourcePickup(this, pickup);
                    AudioManager.PlaySoundOnTarget(other.gameObject, gameObject, pickup.PickUpSound, false);
                }
                CreatePickupNotification(pickup.Packet);
            }
        }
    }

    private void CreatePickupNotification(ResourcePacket Packet)
    {
        if (ResourcePickupGuiPrefab != null)
        {
            ResourcePickupNotificationGUI pickup = Instantiate(ResourcePickupGuiPrefab) as ResourcePickupNotificationGUI;

            if (pickup != null)
            {
                GameObject pickupHolder = new GameObject("resourcePickupHolder");

                pickupHolder.transform.position = transform.position + new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10));
                pickupHolder.transform.Rotate(new Vector3(90, 0, 0));

                pickup.transform.SetParent(pickupHolder.transform, false);
                pickup.InitializeResourcePickupGUI(Packet.ResourceType, Packet.Amount);
            }
        }
    }

    /* Gets whether the passed object holds the component required to be a
     * resource owner. */
    public static bool IsGameObjectResourceOwner(GameObject other)
    {
        return other.GetComponent<Destructable>() != null;
    }

    //add a certain amount of a resource
    public void AddResource(ResourcePacket packetToAdd)
    {
        ResourceHaul.AddResource(packetToAdd);
    }

    #endregion

    #region Event Callbacks

    //Feed a certain amount of resource to the owner
    public void ResourcePickup(ResourceOwner picker, ResourcePickup pickup)
    {
        ResourceHaul.AddResource(pickup.Packet);
    }

    #endregion

    #region Public Functions

    //Check whether we have a certain resource packet
    public bool HasEnoughResource(ResourcePacket resourceNeed)
    {
        return ResourceHaul.GetResource(resourceNeed.ResourceType) >= resourceNeed.Amount;
    }


    //alternatively, check for multiple at once
    public bool HasEnoughResource(List<ResourcePacket> resourceNeed)
    {
        foreach (ResourcePacket packet in resourceNeed)
        {
            if (!HasEnoughResource(packet))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A function that is called when the object gets destroyed. The destroyed object
    /// has obtained a destruction info packet, which it uses to store values to be passed
    /// if it's destroyed.
    /// </summary>
    /// <param name="source"></param>
    public void ReleaseResources(Destructable source)
    {
        if (!ReleaseResourcesAfterDeath)
        {
            return;
        }

        //read the destruction info, store it into local variables.
        List<ResourcePacket> packets = ResourceHaul.GetResources();

        //for every single hauled resource...
        foreach (ResourcePacket packet in packets)
        {
            //will hold the dividing factor
            int resourceDivider = Mathf.Clamp(Mathf.RoundToInt(Mathf.Log10(packet.Amount)), 1, 5);
            //Split up the resource to multiple packets based on the current amount
            //e.g. 10M = 1, except min 1
            for (int i = 0; i < resourceDivider; i++)
            {
                //create a maximum of 5 resources if the amount is more than 100000.
                //pointless to divide the amount further after that.
                //Spawn a sphere. Give it the right resource type. Give some amount of the resource to it.
                // A draw never takes more than is left, even when less than 10 remains.
                int amount = i < resourceDivider - 1 ? Mathf.Min(Random.Range(10, packet.Amount), packet.Amount) : packet.Amount;

                if (amount >= 1)
                {
                    //Create the packet to be released
                    GameObject newPacket = Instantiate(GetResourceRepresentation(packet.ResourceType), GetResourceDropPoint(), Random.rotation) as GameObject;

                    //force some
                    newPacket.rigidbody.AddForce(newPacket.transform.forward * (600 + Random.Range(0, 100)));

                    //Give it the right resource type...
                    ResourcePickup pickupComponent = newPacket.GetComponent<ResourcePickup>();
                    pickupComponent.OriginalSource = this.gameObject;
                    pickupComponent.Packet.ResourceType = packet.ResourceType;
                    pickupComponent.Packet.Amount = amount;

                    // The haul packet is decremented in place, so the source storage drains as it
                    // splits.
                    packet.Amount -= amount;
                    //..and rescale the packet accordingly
                    pickupComponent.RescalePickup();

                    //set tag based on owner
                    pickupComponent.tag = tag;
                }
            }
        }
    }

    //Get the resource representation from the oracle, if any is available.
    private GameObject GetResourceRepresentation(ResourceTypes resourceType)
    {
        return ResourceRepresentationOracle.instance.GetResourceRepresentation(resourceType);
    }

    //Get the resource drop point
    private Vector3 GetResourceDropPoint()
    {
        if (ApparentCollider != null)
        {
            return ApparentCollider.GetControlPlanePoint().point;
        }
        else
        {
            return transform.position;
        }
    }

    //A wrapper to get information about a resource packet
    public int PacketCount(ResourcePacket packet)
    {
        return ResourceHaul.PacketCount(packet);
    }

    //Consumes a packet without giving it back. true if there was enough resources for the packet.
    public bool ConsumePacket(ResourcePacket packet)
    {
        // Raised before the consume attempt, even when there aren't enough resources.
        if (OnResourceLost != null)
        {
            OnResourceLost(this);
        }
        return ResourceHaul.ConsumeResource(packet);
    }
    #endregion
}
