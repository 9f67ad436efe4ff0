/*
 * On Awake, copies the translated Text and the Image into the SWButtonBaseInternal on the same
 * object, which must exist, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class SWTooltipBaseInternal : MonoBehaviour
{
	public Texture2D Image;
	[Multiline(4)]
	public string Text;

	public void Awake()
	{
		SWButtonBaseInternal bt = this.GetComponent<SWButtonBaseInternal>();
		bt.ToolTipText = Translation.Get(Text);
		bt.ToolTipTexture = Image;
		Object.Destroy(this);
	}
}
