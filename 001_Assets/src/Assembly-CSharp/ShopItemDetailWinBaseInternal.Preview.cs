using App;

public partial class ShopItemDetailWinBaseInternal
{
    private sealed partial class PreviewContext
    {
        // The preview avatar is loaded: dress it in the shop item, colour it in the chosen pattern, keep item and material for pattern changes.
        public void OnAvatarLoaded()
        {
            Owner.ClothingPreviewAvatar.ManuallyAddItem((InventoryClothing)Item, result =>
            {
                Owner.ClothingPreviewItem = result.GameObject;
                Owner.ClothingPreviewMaterial = result.MainMaterial;
                if (Pattern != null && Pattern.PatternID > 0)
                {
                    ClothesCustomisationData data = new ClothesCustomisationData();
                    data.CopyFromPattern(Pattern);
                    ShaderHelpers.SetColoursForMaterial(Owner.ClothingPreviewMaterial, data, false, false);
                }
                LoadingWinBaseInternal.Instance.Hide();
            }, "", error => LoadingWinBaseInternal.Instance.Hide(), false, true);
        }
    }
}
