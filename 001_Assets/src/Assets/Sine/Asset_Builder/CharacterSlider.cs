/*
 * Plain data holders for named morph slider values, plus two empty classes.
 */
using UnityEngine;

public class CharacterSlider
{
    public string Name;
    public string MorphName;
    public string MorphNameAlt;
    public float Value;
}

public class CharacterSliderCustomisation
{
}

namespace App
{
    internal class ClothingDataBase
    {
    }
}
