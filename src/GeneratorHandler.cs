/*
 * Keeps per-resource generator state in a static dictionary that InitializeGenerators rebuilds,
 * and that must run before the other calls since the dictionary is null until then. Each entry
 * holds the last harvest time, read from CustomPlayerPrefs with now as the default, plus level,
 * capacity and production taken from the upgrade level of the matching shop generator.
 * GetCurrentAmount turns elapsed minutes into produced resource capped at capacity;
 * HarvestResource credits that amount to the scene's owner account and then resets the harvest
 * date in both preference stores.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GeneratorHandler
{
    public const int GENERATED_PER_UPGRADE = 100;
    public const int CAPACITY_PER_UPGRADE = 500;
    /// <summary>
    /// Minutes per production cycle; GetCurrentAmount divides the elapsed minutes by it.
    /// </summary>
    public const double PRODUCTION_TIME = 36;

    private static Dictionary<ResourceTypes, Dictionary<string, object>>
    _ResourceGeneratorStatuses;


    /** Overall initializer. This function gets always called. */
    public static void InitializeGenerators()
    {
        _ResourceGeneratorStatuses = new Dictionary<ResourceTypes, Dictionary<string, object>>();

        int enums = System.Enum.GetValues(typeof(ResourceTypes)).Length;

        for (int i = 0; i < enums; i++)
        {
            // The cast assumes the enum values run from 0 to count minus 1.
            SetupForResource((ResourceTypes)i);
        }
    }

    private static void SetupForResource(ResourceTypes ResourceType)
    {
        Dictionary<string, object> statuses = new Dictionary<string, object>();

        //create the harvest date if needed
        statuses["lastHarvest"] = System.DateTime.Parse(
             CustomPlayerPrefs.GetString("lastHarvest" +
                ResourceType.ToString().ToLower(),
                System.DateTime.Now.ToString()));

        // Writing the parsed date back stores the default on first run, so elapsed time counts
        // from then.
        PlayerPrefs.SetString("lastHarvest" +
            ResourceType.ToString().ToLower(),
            statuses["lastHarvest"].ToString());
        CustomPlayerPrefs.SetEntry("lastHarvest" +
            ResourceType.ToString().ToLower(),
            statuses["lastHarvest"].ToString());

        //figure out what the capacity and production speed is
        List<string> ids = ShopManager.GetItemsIDsInCategory("Resource Generator");

        for (int i = 0; i < ids.Count; i++)
        {
            // Generator IDs are matched by the lowercased resource name; if several match, the
            // last one's level wins, and if none match the entry lacks the level keys.
            if (!ids[i].Contains(ResourceType.ToString().ToLower()))
            {
                continue;
            }

            Soomla.Store.UpgradeVG upgrade = Soomla.Store.StoreInfo.GetItemByItemId(ids[i]) as Soomla.Store.UpgradeVG;

            if (upgrade == null)
            {
                continue;
            }

            // A level of 0 gives zero capacity and zero production.
            int level = Soomla.Store.StoreInventory.GetGoodUpgradeLevel(upgrade.GoodItemId);

            //capacity is 500 per upgrade
            statuses["maxCapacity"] = level * CAPACITY_PER_UPGRADE;
            statuses["currentProduction"] = level * GENERATED_PER_UPGRADE;
            statuses["currentLevel"] = level;
        }

        _ResourceGeneratorStatuses.Add(ResourceType, statuses);
    }

    public static double GetCurrentAmount(ResourceTypes ResourceType)
    {
        if (_ResourceGeneratorStatuses.ContainsKey(ResourceType)
            && _ResourceGeneratorStatuses[ResourceType].ContainsKey("currentProduction"))
        {
            //check how much resource is there based on the last harvest
            //100 points should take about half an hour at the basic level
            System.DateTime lastHarvest = (System.DateTime)_ResourceGeneratorStatuses[ResourceType]["lastHarvest"];

            // For example, 72 minutes give 2 production cycles, and at level 3 that is 600, capped
            // at the level-3 capacity of 1500.
            double harvestedCycles = (System.DateTime.Now - lastHarvest).TotalMinutes / PRODUCTION_TIME;
            // Capacity and level are unboxed as int, as SetupForResource stored them; the result
            // stays a double, so fractional amounts are possible.
            return System.Math.Min((int)_ResourceGeneratorStatuses[ResourceType]["maxCapacity"],
                                   harvestedCycles * (GENERATED_PER_UPGRADE * (int)_ResourceGeneratorStatuses[ResourceType]["currentLevel"]));
        }
        // -1 marks an unknown resource or one with no matching generator; HarvestResource only
        // credits non-negative amounts.
        return -1;
    }

    public static int GetMaxCapacity(ResourceTypes ResourceType)
    {
        if (_ResourceGeneratorStatuses.ContainsKey(ResourceType))
        {
            return (int)_ResourceGeneratorStatuses[ResourceType]["maxCapacity"];
        }
        return -1;
    }

    public static double HarvestResource(ResourceTypes ResourceType)
    {
        double harvested = GetCurrentAmount(ResourceType);

        if (harvested >= 0)
        {
            ResourceStorageOwnerAccount account = Object.FindObjectOfType<ResourceStorageOwnerAccount>();

            // Without an owner account nothing is credited and the harvest date stays, so
            // production keeps accumulating.
            if (account != null)
            {
                account.ModResource(ResourceType, (int)harvested);
                SetHarvestDate(ResourceType);
            }
        }

        return harvested;
    }

    private static void SetHarvestDate(ResourceTypes ResourceType)
    {
        //Setup resourcefill count
        PlayerPrefs.SetInt("ResourceFill_" + ResourceType.ToString().ToLower(), PlayerPrefs.GetInt("ResourceFill_" + ResourceType.ToString().ToLower()) + (int)GetCurrentAmount(ResourceType));
        CustomPlayerPrefs.SetEntry("ResourceFill_" + ResourceType.ToString().ToLower(), CustomPlayerPrefs.GetEntry<int>("ResourceFill_" + ResourceType.ToString().ToLower()) + (int)GetCurrentAmount(ResourceType));
        // Resetting the date must follow the fill-count updates, which read GetCurrentAmount and
        // would otherwise add almost nothing.
        _ResourceGeneratorStatuses[ResourceType]["lastHarvest"] = System.DateTime.Now;
        //Setup last harvest date
        PlayerPrefs.SetString("lastHarvest" + ResourceType.ToString().ToLower(), System.DateTime.Now.ToString());
        CustomPlayerPrefs.SetEntry("lastHarvest" + ResourceType.ToString().ToLower(), System.DateTime.Now.ToString());
        PlayerPrefs.Save();
        CustomPlayerPrefs.Save();
    }
}
