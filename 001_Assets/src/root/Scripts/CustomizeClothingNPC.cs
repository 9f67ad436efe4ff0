/*
 * Lets the player click this NPC to customise clothing. Guests get a confirmation offering
 * registration instead. Signed-in players get the inventory window for the "Clothes" category,
 * sized to the local avatar's skeleton. Picking an item goes to ItemOnClick, which rejects
 * anything that is not clothing, and on a feature-locked platform shows a popup instead of
 * customising.
 */
using App;
using UnityEngine;

/// <summary>
/// Customise Clothing NPC - clothes customisation
/// </summary>
[AddComponentMenu("")]
public class CustomizeClothingNPCBaseInternal
    : MonoBehaviour
{
    public CustomizeClothingNPCBaseInternal()
        {
        }

    #region IBaseScript interface

    public void Start()
    {
        var clickable = gameObject.AddComponent<ClickableBaseInternal>();
        clickable.OnClick = OnClick;
        clickable.Tooltip = "Customize your clothing";
    }

    #endregion

    #region IClickable interface

    private void OnClick()
    {
        if (Session.IsGuest)
        {
            // Only the first callback is given; it opens registration. The title is empty, and the
            // texts come from translation keys.
            ConfirmWinBaseInternal.Instance.Show(
                (() => PlatformChecks.OpenRegistration()), null, string.Empty, ValviVik.Teldevik.Utility.Translation.Get("ConfirmRegister"),
                ValviVik.Teldevik.Utility.Translation.Get("ButtonRegisterNow"), ValviVik.Teldevik.Utility.Translation.Get("ButtonNotNow"), "");
        }
        else {
            // Init is called before each Show, so the window is prepared every time it opens.
            UIManager.InventoryWin.Init();
            UIManager.InventoryWin.Show("Clothes", ItemOnClick, WorldManager.GetLocalAvatar().Appearance.Details.Skeleton, "InventoryClothing");
        }
    }

    #endregion

    private void ItemOnClick(PlayerInventoryItem playerInventoryItem)
    {
        // Compared by type string, the same string passed to Show as the item type.
        if (playerInventoryItem.Type != "InventoryClothing") {
            UIManager.OpenPopup("Sorry, you can't customise this item", "OK");
            return;
        }

        // On a locked platform only a popup explains; otherwise the item is read as clothing and
        // its customisation starts.
        if (PlatformChecks.IsFeatureLocked()) {
            UIManager.OpenPopup("Sorry, you need to use the desktop or mobile app to customise this item.", "OK");
        }
        else {
            var clothing = playerInventoryItem.As<InventoryClothing>();

            clothing.CustomizeClothing();
        }
    }
}
