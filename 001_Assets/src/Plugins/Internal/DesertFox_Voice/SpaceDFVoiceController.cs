/*
 * Holds a player ID and a flag marking the controller as local.
 */
using UnityEngine;

public class SpaceDFVoiceController
{
    public int PlayerID;
    public bool Local;
}
