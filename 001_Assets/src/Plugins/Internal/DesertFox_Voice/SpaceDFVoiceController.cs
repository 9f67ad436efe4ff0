/*
 * Unity component that only stores two public values; it has no methods or behaviour of its own.
 */
using UnityEngine;

public class SpaceDFVoiceController : MonoBehaviour
{
    public int PlayerID;
    public bool Local;
}
