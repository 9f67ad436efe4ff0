/*
 * Static lookup from string keys to Type objects, starting empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ComponentCache
{
	public static Dictionary<string, Type> Registrations = new Dictionary<string, Type>();
}
