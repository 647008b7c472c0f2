// Stand-in for the Soomla store (Soomla.Store): the catalogue the game registers and the player's
// inventory. Billing is not rebuilt: every balance and upgrade level is 0 ("not bought") unless a
// test's own call sets one.
using System.Collections.Generic;

namespace Soomla.Store
{
    public class VirtualItem
    {
        public string ItemId;
    }

    public class UpgradeVG : VirtualItem
    {
        public string GoodItemId;

        public UpgradeVG(string goodItemId, string itemId) { GoodItemId = goodItemId; ItemId = itemId; }
    }

    public static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> _Items = new Dictionary<string, VirtualItem>();

        /// <summary>Registers an item; one with the same id is replaced.</summary>
        public static void AddItem(VirtualItem item) { _Items[item.ItemId] = item; }

        /// <summary>The registered item of that id, or null.</summary>
        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            return itemId != null && _Items.TryGetValue(itemId, out item) ? item : null;
        }
    }

    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> _Balances = new Dictionary<string, int>();
        private static readonly Dictionary<string, int> _UpgradeLevels = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            int balance;
            return itemId != null && _Balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        /// <summary>Lowers the balance by amount, not below 0.</summary>
        public static void TakeItem(string itemId, int amount)
        {
            int balance = GetItemBalance(itemId) - amount;
            _Balances[itemId] = balance < 0 ? 0 : balance;
        }

        /// <summary>Only tests call this (billing is not rebuilt): adds amount to the balance.</summary>
        public static void GiveItem(string itemId, int amount)
        {
            _Balances[itemId] = GetItemBalance(itemId) + amount;
        }

        public static int GetGoodUpgradeLevel(string goodItemId)
        {
            int level;
            return goodItemId != null && _UpgradeLevels.TryGetValue(goodItemId, out level) ? level : 0;
        }

        /// <summary>Only tests call this (billing is not rebuilt): sets a good's upgrade level.</summary>
        public static void SetGoodUpgradeLevel(string goodItemId, int level)
        {
            _UpgradeLevels[goodItemId] = level;
        }

        /// <summary>Only tests call this: every balance and upgrade level back to 0; the catalogue stays.</summary>
        public static void Reset()
        {
            _Balances.Clear();
            _UpgradeLevels.Clear();
        }
    }
}
