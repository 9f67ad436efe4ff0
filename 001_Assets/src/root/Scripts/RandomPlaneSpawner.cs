/*
 * Spawns copies of SpawnObject at random points in a box around this spawner, each facing the
 * spawner centre, at random gaps of 0 to 30 seconds. Each frame it first destroys tracked copies
 * that have moved more than 200 units away, then moves the rest forward at Speed. The farthest
 * spawn point is about 142 units out, so new copies are never culled at once; they fly past the
 * centre and are removed on the far side.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;

/// <summary>
/// Used for spawning planes in
/// </summary>
[AddComponentMenu("")]
public class RandomPlaneSpawnerBaseInternal
    : MonoBehaviour
{
    public GameObject SpawnObject;

    public float Speed;

    private float _nextSpawnTime;

    private readonly List<GameObject> _active = new List<GameObject>();

    public RandomPlaneSpawnerBaseInternal()
        {
        }

    public void Start()
    {
        // The first spawn comes 0 to 30 seconds after start.
        _nextSpawnTime = Time.time + Random.Range(0f, 30f);
    }

    public void Update()
    {
        if (Time.time > _nextSpawnTime)
        {
            Spawn();
            // Each new gap is drawn from now, after the spawn.
            _nextSpawnTime = Time.time + Random.Range(0f, 30f);
        }

        // 40000 is 200 squared. ToArray copies the matches first, so removing from _active inside
        // the loop does not change the sequence being enumerated.
        foreach (GameObject go in _active.Where(go => Vector3Utils.SqrDistance(go.transform.position, transform.position) > 40000).ToArray())
        {
#pragma warning disable 168
            bool existed = _active.Remove(go);
#pragma warning restore 168

            Destroy(go);
        }

        foreach (GameObject go in _active)
        {
            // Speed is in units per second; at Speed 10 and 0.02 s frames a copy moves 0.2 units.
            go.transform.position += go.transform.forward * Speed * Time.deltaTime;
        }
    }

    public void Spawn()
    {
        // The box spans 100 either way on x and z and 20 on y; a spawner at (0, 10, 0) gives y
        // between -10 and 30.
        Vector3 from = new Vector3(-100.0f + transform.position.x, -20.0f + transform.position.y, -100.0f + transform.position.z);
        Vector3 to = new Vector3(100.0f + transform.position.x, 20.0f + transform.position.y, 100.0f + transform.position.z);

        Vector3 pos = new Vector3(Random.Range(from.x, to.x), Random.Range(from.y, to.y), Random.Range(from.z, to.z));
        // Facing the centre makes every copy fly through the spawner's position.
        Quaternion rot = Quaternion.LookRotation((transform.position - pos).normalized);

        _active.Add(ObjectSpawner.FillArray(SpawnObject, pos, rot));
    }
}
