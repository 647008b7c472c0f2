// Stand-ins' reset for the host's part (tests, example): puts every outside-service stand-in back to its first state.
namespace Stubs
{
    public static class ServicesHost
    {
        /// <summary>Social back to the local platform, Play Games forgotten, Unity Ads not initialized,
        /// store balances and levels 0 (the catalogue stays), no current EventSystem.</summary>
        public static void Reset()
        {
            GooglePlayGames.PlayGamesPlatform.Reset();
            UnityEngine.Social.Active = null;
            UnityEngine.Advertisements.Advertisement.Reset();
            Soomla.Store.StoreInventory.Reset();
            UnityEngine.EventSystems.EventSystem.current = null;
        }
    }
}
