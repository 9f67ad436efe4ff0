/*
 * Clickable subclass that holds range, distance and halo fields; Update is empty and Start only
 * calls the base Start.
 */
using UnityEngine;

[AddComponentMenu("")]
public class InteractableBaseInternal : ClickableBaseInternal
{
    protected bool PlayerInRange;
    public float InteractionDistance;
    public GameObject InteractionHalo;

    public void Update()
    {

    }

    public void Start()
    {
        base.Start();
    }
}
