/*
 * Plain settings holder: an enabled flag, a label, and a threshold that starts at 0.05.
 */
using UnityEngine;
using UnityEngine.AI;

namespace App
{
	internal class GeneOptions
	{
		public bool Enabled = false;
		public string Label;
		public float Threshold = 0.05f;
	}
}
