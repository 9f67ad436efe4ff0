/*
 * A preview-control subclass whose Init and Show have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik;

[AddComponentMenu("")]
public class OutfitWinBaseInternal : PreviewControlBaseInternal
{
	public void Init()
	{

	}

	public void Show()
	{
		
	}

    
}
