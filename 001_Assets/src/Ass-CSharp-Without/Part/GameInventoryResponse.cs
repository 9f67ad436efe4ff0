/*
 * Inventory reply under a GameInventory root, holding an asset URL and the player's game items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("GameInventory")]
public class GameInventoryResponse<TCustomisationFormat, TGameItemFormat>
    where TCustomisationFormat : class
    where TGameItemFormat : class
{
    public string  AssetURL;
    /// <summary>
    /// Together these attributes read the list from a GameItems wrapper holding one GameItem
    /// element per entry.
    /// </summary>
    [XmlArrayItemAttribute("GameItem")]
    [XmlArrayAttribute("GameItems")]
    public List<GameItem<TCustomisationFormat, TGameItemFormat>> GameItems;

}
