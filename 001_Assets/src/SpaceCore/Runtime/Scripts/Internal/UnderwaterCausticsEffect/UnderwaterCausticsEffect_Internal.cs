/*
 * Animates caustics by swapping the cookie of the light from App.ComponentFinder.GetLight each
 * frame, looping through CausticsTextures at Speed frames per second.
 */
using UnityEngine;

[AddComponentMenu("")]
public class UnderwaterCausticsEffectBaseInternal : MonoBehaviour
{
    public Texture2D[] CausticsTextures;
    public float Speed = 20;

    void Update()
    {
        // At Speed 20 and time 1.3 s, frame 26 modulo the array length picks the texture; an empty
        // array throws.
        Texture2D texture = CausticsTextures[Mathf.FloorToInt(Time.time * Speed) % CausticsTextures.Length];
        App.ComponentFinder.GetLight(this).cookie = texture;
    }
}
