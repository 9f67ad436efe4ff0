/*
 * Declares an empty property attribute with no fields or constructor arguments.
 */
using UnityEngine;

#pragma warning disable

public class NetworkGUID : PropertyAttribute
{
}
