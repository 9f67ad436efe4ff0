/*
 * An empty BaseScript subclass with no members of its own.
 */
using ValviVik.Teldevik.Utility;
using UnityEngine;

class LiveRoomManager : BaseScript
{
}
