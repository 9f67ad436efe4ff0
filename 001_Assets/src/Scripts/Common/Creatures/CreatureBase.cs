/*
 * Defines a creature component that carries a name and a locomotion reference, plus one static
 * list of such components that the whole program shares.
 */
using System.Collections.Generic;
using UnityEngine;
using App;

public class CreatureBaseInternal : MonoBehaviour {
	public string CreatureName;
	public ICreatureLocomotion Locomotion;

	public void Awake () {
	}
}

namespace App {
	internal class CreatureRegistry {
		public static List<CreatureBaseInternal> All = new List<CreatureBaseInternal> ();
	}
}
