/*
 * Names one material slot: a renderer and the index into its shared materials.
 */
using System;
using UnityEngine;

[Serializable]
public class RoomMaterialInstanceBaseInternal
{
    
    public Renderer Renderer;
    public int MaterialIndex;
    
}
