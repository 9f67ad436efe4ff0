/*
 * Holds inspector-set fracture delay, damage amount and radius for a floor.
 */
using UnityEngine;

internal class CrackableFloorBaseInternal : MonoBehaviour
{
    public float FractureDelay;
    public float DamageAmount = 1.0f;
    public float Radius = 0.5f;

    public CrackableFloorBaseInternal()
        {
        }
}
