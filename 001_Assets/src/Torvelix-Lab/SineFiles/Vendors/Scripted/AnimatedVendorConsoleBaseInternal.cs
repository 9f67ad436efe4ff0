using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;
using App;

/*
 * General vendor that opens its layered animation when the lead user is nearby with a default 5 meter interaction radius
 * The Animator's "Open" bool is set on Open/Close, so its respective animation clips can be changed without a code change
 */

[AddComponentMenu("")] public class AnimatedVendorConsoleBaseInternal : MonoBehaviour
{
    protected Animator Anim;
    protected bool OpenState = false; 

    public float Radius = 5f;

	public AnimatedVendorConsoleBaseInternal()
	{
	}

    public void Start()
    {
        Anim = GetComponent<Animator>();
    }

    protected void Open()
    {
        OpenState = true;
        Anim.SetBool("Open", true); // arg at this point triggers the animation changes, name of the var must match the bool name on the Animator control bar
    }

    protected void Close()
    {
        OpenState = false;
        Anim.SetBool("Open", false);
    }

    /*
     * Open the the lids when the lead avatar is near
     */
    public void Update()
    {
        bool opened = WorldManager.GetLeadAvatarController() != null && Vector3Utils.SqrDistance(WorldManager.GetLeadAvatarController().transform.position, transform.position) < Radius * Radius;
        if (opened && !OpenState)
        {
            Open();
        }
        else if (!opened && OpenState)
        {
            Close();
        }

    }

}
