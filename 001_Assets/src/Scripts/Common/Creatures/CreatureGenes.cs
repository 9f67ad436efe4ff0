/*
 * Declares a component that points at one material slot on a renderer within a numbered group, and
 * the abstract gene base type, which carries a list of string tags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;

internal class CreatureMaterialGroupBaseInternal: MonoBehaviour
{
    public int GroupID;
    public Renderer AffectedRenderer;
    public int MaterialIndex;
    public bool AllowDirectCustomisation;
}

namespace App
{
	internal abstract class GeneBase {
		public List<string> Tags = new List<string> ();

		protected GeneBase () {

		}
	}
}
