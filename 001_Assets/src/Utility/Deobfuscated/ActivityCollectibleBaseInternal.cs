/*
 * Auto-collects when the player avatar comes within Radius of this object. Collecting runs the
 * Collect callback, spawns the optional effect at this object's position and rotation, and
 * destroys this object.
 */
using UnityEngine;

[AddComponentMenu("")]
public class ActivityCollectibleBaseInternal : Collectible
{
    public System.Action Collect;
    public float Radius = 12f;
    public GameObject CollectionEffect;

    protected override void OnCollect()
    {
        if (Collect != null)
        {
            Collect();
        }

        if (CollectionEffect != null)
        {
            var obj = App.ObjectSpawner.InstantiateAt(CollectionEffect, base.transform.position, base.transform.rotation);
        }

        Object.Destroy(base.gameObject);
    }

    public void Update()
    {
        // Compares squared distances; the default Radius of 12 gives a threshold of 144.
        if (App.WorldManager.GetPlayerAvatar() != null && Vector3Utils.SqrDistance(App.WorldManager.GetPlayerAvatar().transform.position, base.transform.position) < Radius * Radius)
        {
            OnCollect();
        }
    }
}
