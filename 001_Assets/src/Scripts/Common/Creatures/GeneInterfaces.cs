/*
 * Defines concrete genes on top of GeneBase. The colour gene carries a colour plus the settings
 * used to combine it with others: a layer, a blend mode, a weight and a priority. The count gene
 * holds a single integer, and the pattern gene adds nothing to the base tags.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace App
{
	/// <summary>
	/// Gene that applies a colour
	/// </summary>
	internal class ColourGene : GeneBase
	{
		[Tooltip("Which layer does this gene affect? Layers allow you to have seperate colouration on different body segments.")]
		[Header("Colour Layer")]
		public int ColourLayer = 0;

        public Color Colour;

        public enum BlendMode
        {
			[Tooltip("Uses HSL blending instead of colour blending. Preserves brighter colours when blending between values, although results are slightly harder to predict. Recommended.")]
            Hsl = 0,
            Rgb,
            Weighted,
        }

		[Tooltip("How this blends between items on the same layer and priority.")]
		public BlendMode Blending = BlendMode.Hsl;

		[Header("Genetic Blending")]
        [Tooltip("The proportional weight given to this colour when blending, higher values will cause more of this gene to impact the final colour when blending.")]
		public float Weight = 1.0f;

		[Tooltip("The highest priority colour will be applied to a creature for this layer.\n\nIf another matching colour effect has the same priority, they will be blended according to weight.")]
		public int Priority = 100;
	}

	internal class CountGene : GeneBase
    {
        /// <summary>
        /// Plain integer with no range check here, so zero or negative values are accepted as set.
        /// </summary>
        public int Count;
    }

    internal class PatternGene : GeneBase
    {
    
    }
}
