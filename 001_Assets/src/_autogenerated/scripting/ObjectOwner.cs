/*
 * Holds one public long, Owner, on its game object; the class has no behaviour.
 */
using UnityEngine;

public class ObjectOwner : MonoBehaviour
{
    public long Owner;
}
