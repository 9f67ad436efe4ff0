/*
 * On Awake, assigns Movie to the named texture property of UpdateMaterial, then starts it playing
 * on loop.
 */
using UnityEngine;

[AddComponentMenu("")]
public class AutoplayVideoBaseInternal : MonoBehaviour
{
    public MovieTexture Movie;
    public Material UpdateMaterial;
    public string MaterialPropertyName = "_MainTex";

    public void Awake()
    {
        UpdateMaterial.SetTexture(MaterialPropertyName, Movie);
        Movie.loop = true;
        Movie.Play();
    }
}
