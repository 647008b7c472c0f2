/*
 * Keeps amounts per resource type, each with an optional limit per type, as two serializable
 * packet lists. While InfiniteCapacity is true every type is storable and every limit reads as
 * int.MaxValue. Otherwise only types that have a Capacity entry are accepted. Additions and
 * consumptions go through AddResource, which clamps the new total between zero and the limit. The
 * remaining-space queries are derived from GetResourceCapacity minus GetResource.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ResourceStorage  {
    [SerializeField]
    private List<ResourcePacket> Packets = new List<ResourcePacket>();
    [SerializeField]
    private List<ResourcePacket> Capacity = new List<ResourcePacket>();

    public bool InfiniteCapacity = true;

    private ResourcePacket GetResourceFromList(ResourceTypes resourceType, List<ResourcePacket> PacketList)
    {
        foreach (ResourcePacket Packet in PacketList)
        {
            if (Packet.ResourceType == resourceType)
            {
                return Packet;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the stored list itself, not a copy, so a caller that edits it changes this storage
    /// directly.
    /// </summary>
    public List<ResourcePacket> GetResources()
    {
        return Packets;
    }

    public List<ResourcePacket> GetResourceCapacities()
    {
        return Capacity;
    }

    public int GetResource(ResourceTypes resourceType)
    {
        if (GetResourceFromList(resourceType, Packets) != null)
        {
            return GetResourceFromList(resourceType, Packets).Amount;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A stored capacity of -1 means unlimited. A type with no entry gets 0 when capacity is
    /// finite, so nothing of that type fits.
    /// </summary>
    public int GetResourceCapacity(ResourceTypes resourceType)
    {
        if (GetResourceFromList(resourceType, Capacity) != null)
        {
            int Value = GetResourceFromList(resourceType, Capacity).Amount;
            return (Value == -1 || InfiniteCapacity) ? int.MaxValue : Value;
        }
        else
        {
            return InfiniteCapacity ? int.MaxValue : 0;
        }
    }

    public int GetRemainingResourceCapacity(ResourceTypes resourceType)
    {
        // For example, a capacity of 50 with 30 stored leaves 20. With unlimited capacity the
        // result is int.MaxValue minus the amount held.
        return GetResourceCapacity(resourceType) - GetResource(resourceType);
    }

    public bool CanAddAnyResource(ResourceTypes restourceType)
    {
        return GetRemainingResourceCapacity(restourceType) > 0;
    }

    public bool CanAddResource(ResourcePacket packet)
    {
        // With 20 remaining, a packet of 25 is refused here, but AddResource would still accept it
        // and clamp the total to the limit.
        return GetRemainingResourceCapacity(packet.ResourceType) >= packet.Amount;
    }

    public bool AddResource(ResourcePacket packet)
    {
        if (IsResourceTypeStorable(packet.ResourceType))
        {
            ResourcePacket CurrentPacket = GetResourceFromList(packet.ResourceType, Packets);
            if (CurrentPacket != null)
            {
                // The clamp makes overfilling and overdrawing both silent. For example, 30 plus 25
                // under a limit of 50 becomes 50, and 30 minus 40 becomes 0.
                CurrentPacket.Amount = Mathf.Clamp(CurrentPacket.Amount + packet.Amount, 0, GetResourceCapacity(packet.ResourceType));
            }
            else
            {
                // The first packet of a type creates its entry. A negative first amount is clamped
                // to 0, so the entry still appears.
                Packets.Add(new ResourcePacket(packet.ResourceType, Mathf.Clamp(packet.Amount, 0, GetResourceCapacity(packet.ResourceType))));
            }

            return true;
        }
        return false;

    }

    public bool ConsumeResource(ResourcePacket packet)
    {
        ResourcePacket NegativePacket = new ResourcePacket(packet.ResourceType, -packet.Amount);
        // Consuming 40 when 30 are held leaves 0 and still returns true. The result only tells
        // whether the type is storable, not whether enough was available.
        return AddResource(NegativePacket);
    }

    /// <summary>
    /// When capacity is finite, a type counts as storable only if a Capacity entry exists for it,
    /// even one of 0.
    /// </summary>
    public bool IsResourceTypeStorable(ResourceTypes restourceType)
    {
        if (InfiniteCapacity)
        {
            return true;
        }
        else
        {
            foreach (ResourcePacket cp in Capacity)
            {
                if (cp.ResourceType == restourceType)
                {
                    return true;

                }
            }
            return false;
        }
    }

    public void SetCapacity(ResourceTypes resourceType, int newCapacity)
    {
        // A storable type only has an existing capacity entry updated, and no entry is added here.
        // A new entry is created only in the else branch, when the type is not yet storable.
        if (IsResourceTypeStorable(resourceType))
        {
            ResourcePacket CurrentCapacityPacket = GetResourceFromList(resourceType, Capacity);
            if (CurrentCapacityPacket != null)
            {
                CurrentCapacityPacket.Amount = newCapacity;
            }
        }
        else
        {
            ResourcePacket NewCapacity = new ResourcePacket(resourceType, newCapacity);
            Capacity.Add(NewCapacity);
        }
    }

    public int PacketCount(ResourcePacket packet)
    {
        // Counts whole packets that fit in the stored amount. For example, 23 stored with a packet
        // amount of 5 gives 4, because the int division already drops the rest.
        return Mathf.FloorToInt(GetResource(packet.ResourceType) / packet.Amount);
    }
}
