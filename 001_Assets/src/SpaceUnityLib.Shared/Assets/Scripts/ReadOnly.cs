/*
 * Marker property attribute with no fields or behavior of its own.
 */
using UnityEngine;

public class ReadOnly : PropertyAttribute
{
	
}
