using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Computes and sells credit-paid resource refills, using confirmation popups and the upgrade
/// levels read for each popup.
/// </summary>
public static class ResourceLoaderUtils
{
    #region Fields

    //A reference to the owner account
    private static ResourceStorageOwnerAccount _OwnerAccount;

    //A reference to the current resource generator upgrades
    private static int[] _ResourceUpgrades;

    //A reference to the info popup that opens when the hangar is full already
    private static GameObject _InfoPopup;

    //Reference values for the fill confirmation popup
    private static float _CurrentPercentage;
    private static int _LoadToPercentage;
    private static int _CostForFill;

    //The amount of resource a single percent of a bar holds, as a static value
    private const int PERCENTAGE_STEP = 1;
    /// <summary>
    /// Credits charged per unit of resource capacity filled.
    /// </summary>
    private const float RESOURCE_COST = 10.0f;

    #endregion

    #region Public Functions

    public static void CalculateResourceLoad(GameObject InfoPopupPrefab, GameObject ConfirmationPopupPrefab)
    {
        int resources = Soomla.Store.StoreInventory.GetItemBalance("currency_credit");

        _InfoPopup = InfoPopupPrefab;

        // Only one fill popup may exist at a time, found by its fixed name.
        if (GameObject.Find("resourceFillPopup") != null)
        {
            return;
        }
        //find the owner account
        _OwnerAccount = Object.FindObjectOfType<ResourceStorageOwnerAccount>();

        if (_OwnerAccount == null)
        {
            return;
        }
        //fill the current upgrade list for calculation's sake
        FillUpgradeList();

        GameObject popupObj;
        PopupGUI gui;

        //get the current percentage
        float currentPercentage = GetCurrentPercentage();

        //Edge case... if the current percentage is 100%, show a popup.
        if (currentPercentage == 1)
        {
            popupObj = Object.Instantiate(_InfoPopup) as GameObject;
            popupObj.name = "resourceFillPopup";
            gui = popupObj.GetComponent<PopupGUI>();

            if (gui != null)
            {
                // When the popup has no PopupGUI, execution falls through and may open a second
                // popup.
                gui.InitializePopup(53, null, null);
                return;
            }
        }

        int fillCost = GetCostForPercentage(currentPercentage);

        //start from a hundred percent and decrease until the player has enough resources for one of the options.
        for (int i = 100; i > Mathf.RoundToInt(currentPercentage * 100); i--)
        {
            //set the cost for the percentage
            int cost = GetCostForPercentage(i / 100f);

            //if the player's balance covers the difference to the current percentage,
            //activate a confirmation popup telling the player exactly how much
            //it will cost to fill up to that percentage.

            if (cost - fillCost <= resources)
            {
                popupObj = Object.Instantiate(ConfirmationPopupPrefab) as GameObject;
                popupObj.name = "resourceFillPopup";
                gui = popupObj.GetComponent<PopupGUI>();

                if (gui != null)
                {
                    //store the variables.
                    _CurrentPercentage = currentPercentage;
                    _CostForFill = cost;
                    _LoadToPercentage = i;

                    gui.InitializePopup(156,
                         new LocalizationVariablePair[]{
                         new LocalizationVariablePair("percentage", i.ToString()),
                         new LocalizationVariablePair("amount", LocalizationUtils.GetLocalizationVariableForRussian(156, cost - fillCost)),
                         new LocalizationVariablePair("balance", LocalizationUtils.GetLocalizationVariableForRussian(156, resources))}, 
                         OnFillConfirmed, 
                         null);
                }
                return;
            }
        }


        //if the player doesn't have enough balance to do anything, report about the 
        //lack of currency and disable the upgrade confirmation.
        popupObj = Object.Instantiate(InfoPopupPrefab) as GameObject;
        popupObj.name = "resourceFillPopup";
        gui = popupObj.GetComponent<PopupGUI>();

        if (gui != null)
        {
            gui.InitializePopup(52, null, null);
        }
    }

    /* Gets the current cost based on the percentage. */
    public static int GetCurrentCost()
    {
        int resources = Soomla.Store.StoreInventory.GetItemBalance("currency_credit");

        _OwnerAccount = Object.FindObjectOfType<ResourceStorageOwnerAccount>();
        if (_OwnerAccount == null)
        {
            return 0;
        }

        FillUpgradeList();

        float currentPercentage = GetCurrentPercentage();

        if (currentPercentage == 1)
        {
            return 0;
        }

        int fillCost = GetCostForPercentage(currentPercentage);

        // Mirrors the search in CalculateResourceLoad, so the price returned matches the popup's
        // price.
        for (int i = 100; i > Mathf.RoundToInt(currentPercentage * 100); i--)
        {
            int cost = GetCostForPercentage(i / 100f);

            if (cost - fillCost <= resources)
            {
                return (cost - fillCost);
            }
        }
        return 0;
    }
    #endregion

    #region Private Functions

    //A callback when the player has confirmed the fill action
    private static void OnFillConfirmed()
    {
        //load the resources to the percentage
        LoadResourcesToPercentage(_LoadToPercentage / 100f);

        //Take the currency away
        int fillCost = GetCostForPercentage(_CurrentPercentage);
        // Charges the difference between the two fill costs, matching the amount that was shown.
        // _CurrentPercentage comes from the popup's creation, so changes made after it opened are
        // not reflected.
        Soomla.Store.StoreInventory.TakeItem("currency_credit", _CostForFill - fillCost);

        //spawn up a confirmation popup, showing how much the cost was
        GameObject popupObj = Object.Instantiate(_InfoPopup) as GameObject;
        popupObj.name = "resourceFillPopup";

        PopupGUI gui = popupObj.GetComponent<PopupGUI>();

        if (gui != null)
        {
            LocalizationVariablePair[] vars = new LocalizationVariablePair[2]{
                new LocalizationVariablePair("percentage",_LoadToPercentage.ToString()),
                new LocalizationVariablePair("amount", LocalizationUtils.GetLocalizationVariableForRussian(51, _CostForFill - fillCost))
            };
            gui.InitializePopup(51, vars, null, null);
        }
    }

    //A function that fills the upgrade list once per popup or cost query, so an upgrade bought
    //since the last one counts, and the confirmed fill uses the levels that were shown.
    private static void FillUpgradeList()
    {
        List<string> ids = ShopManager.GetItemsIDsInCategory("Resources");
        //cache the arrays
        _ResourceUpgrades = new int[ids.Count];

        int enums = System.Enum.GetValues(typeof(ResourceTypes)).Length;
        // Indexes ids by enum position, which assumes the "Resources" category lists at least
        // one id per type, in enum order.
        for (int i = 0; i < enums; i++)
        {
            Soomla.Store.UpgradeVG upgrade = Soomla.Store.StoreInfo.GetItemByItemId(ids[i]) as Soomla.Store.UpgradeVG;

            if (upgrade == null)
            {
                continue;
            }
            _ResourceUpgrades[i] = Soomla.Store.StoreInventory.GetGoodUpgradeLevel(upgrade.GoodItemId);
        }
    }

    //A function that actually commits to the load based on the percentage selected
    private static void LoadResourcesToPercentage(float Percentage)
    {
        //Loads up the resources in the player's storage in a given amount.
        Percentage = Mathf.Clamp01(Percentage);

        //resource count.. we can have as many as we have enums for resource types
        int enums = System.Enum.GetValues(typeof(ResourceTypes)).Length;

        //Modify each resource by the amount needed to maximize the count
        for (int i = 0; i < enums; i++)
        {
            // Sets each resource to an absolute amount. For example, a capacity of 1000 at 0.6
            // sets 600, replacing the current stock.
            _OwnerAccount.SetResource(
                (ResourceTypes)i,
                Mathf.RoundToInt((_OwnerAccount.BaseResourceCapacity + _OwnerAccount.ResourceCapacityPerUpgrade * _ResourceUpgrades[i]) * Percentage)
            );
        }

        //set the resource percentage
        PlayerPrefs.SetFloat("ResourceFillAmount", Percentage);
        CustomPlayerPrefs.SetEntry("ResourceFillAmount", Percentage);
        PlayerPrefs.Save();

        //analytics
        GoogleAnalyticsHandler.GoogleAnalytics.LogEvent(new EventHitBuilder()
                              .SetEventCategory("Hangar")
                              .SetEventAction("ResourceLoad"));
    }

    //A function that returns how much a given percentage of resources costs
    private static int GetCostForPercentage(float Percentage)
    {
        //Calculate the cost.
        Percentage = Mathf.Clamp01(Percentage);

        // An empty target costs nothing and skips the loop.
        if (Percentage == 0)
        {
            return 0;
        }

        float fillCost = 0;
        //resource count.. we can have as many as we have enums for resource types (always four...)
        int enums = System.Enum.GetValues(typeof(ResourceTypes)).Length;

        for (int i = 0; i < enums; i++)
        {
            //how much the fill percentage was for this resource type
            float fillPerc = (_OwnerAccount.BaseResourceCapacity + _OwnerAccount.ResourceCapacityPerUpgrade * _ResourceUpgrades[i]) * Percentage * RESOURCE_COST;

            fillCost += fillPerc;
        }
        //return resource count as credits...
        return Mathf.RoundToInt(fillCost);
    }

    //Gets the currently loaded resources as a percentage
    private static float GetCurrentPercentage()
    {
        // Only the first type's fill is measured, and it stands in for all types.
        int resources = _OwnerAccount.GetResource(ResourceTypes.BLUE);
        float fill = _OwnerAccount.BaseResourceCapacity + _OwnerAccount.ResourceCapacityPerUpgrade * _ResourceUpgrades[0];

        return resources / fill;
    }
    #endregion
}
