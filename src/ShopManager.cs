using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// The game's store catalogue. Each category holds one upgrade item per ResourceTypes value, in
/// enum order: "Resource Generator" items "resource_generator_blue", ... upgrade the goods
/// "generator_blue", ...; "Resources" items "resource_capacity_blue", ... upgrade "capacity_blue", ...
/// </summary>
public static class ShopManager
{
    /// <summary>
    /// The item ids of the category, registered with the store so StoreInfo finds them; an
    /// unknown category gives an empty list.
    /// </summary>
    public static List<string> GetItemsIDsInCategory(string category)
    {
        List<string> ids = new List<string>();
        string itemPrefix;
        string goodPrefix;
        if (category == "Resource Generator")
        {
            itemPrefix = "resource_generator_";
            goodPrefix = "generator_";
        }
        else if (category == "Resources")
        {
            itemPrefix = "resource_capacity_";
            goodPrefix = "capacity_";
        }
        else
        {
            return ids;
        }

        foreach (ResourceTypes type in System.Enum.GetValues(typeof(ResourceTypes)))
        {
            string typeName = type.ToString().ToLower();
            StoreInfo.AddItem(new UpgradeVG(goodPrefix + typeName, itemPrefix + typeName));
            ids.Add(itemPrefix + typeName);
        }
        return ids;
    }
}
