/*
 * Recipe data: each recipe costs mios, consumes ingredients given by game item ID and count, and
 * lists weighted rewards.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class RecipeInfo
{
    public int Id;

    public string Name;

    public string ImageUrl;

    public int MiosCost;

    public RecipeInput Input;

    public RecipeOutput Output;
    public string Description;
}

[Serializable]
public class RecipeList
{
    /// <summary>
    /// Recipes appear as repeated Recipes elements directly under the root, with no wrapper.
    /// </summary>
    [XmlElementAttribute("Recipes")]
    public RecipeInfo[] Recipes;
}

[Serializable]
public class RecipeInput
{
    [XmlElementAttribute("Ingredient")]
    public RecipeIngredient[] Ingredients;
}
 
[Serializable]
public class RecipeOutput
{
    [XmlElementAttribute("Reward")]
    public RecipeReward[] Rewards;
}

[Serializable]
public class RecipeIngredient
{
    public int GameItemId;

    public int Number;
}

[Serializable]
public class RecipeReward
{
    public int RewardId;

    public float Weight;
}
