using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Click to select: the click system's InvokeClick swaps the object's materials for the selection material, and back when another is picked.
[Collection("PlayMode")]
public class SelectableTests
{
	[Fact]
	public void ClickingAnObjectSelectsItAndDeselectsThePreviousOne()
	{
		PlayMode.Reset();
		var sel = new Material(Shader.Find("Standard")) { name = "Selectable" };
		// The selection material is registered at the path the component loads it from.
		Resources.Register("Materials/Selectable", sel);
		var own = new Material(Shader.Find("Standard"));
		var a = new GameObject("A");
		a.AddComponent<MeshRenderer>().sharedMaterial = own;
		var b = new GameObject("B");
		b.AddComponent<MeshRenderer>().sharedMaterial = own;
		var sa = a.AddComponent<SelectableBaseInternal>();
		var sb = b.AddComponent<SelectableBaseInternal>();
		// Two frames let both components start before any click.
		PlayMode.Run(2);
		sa.InvokeClick();
		Assert.Same(sel, a.GetComponent<Renderer>().sharedMaterial);
		sb.InvokeClick();
		Assert.Same(sel, b.GetComponent<Renderer>().sharedMaterial);
		// Selecting B gives A back a material other than the selection one.
		Assert.NotSame(sel, a.GetComponent<Renderer>().sharedMaterial);
	}
}
