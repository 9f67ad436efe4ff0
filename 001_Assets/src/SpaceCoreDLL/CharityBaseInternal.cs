using System;
using UnityEngine;
using ValviVik.Teldevik.Utility;
using UnityEngine.SceneManagement;
using ValviVik.Teldevik;
using Ionic.Zip;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
using UISystem = ValviVik.Teldevik.Utility.UISystem;
#if UNITY_EDITOR
using UnityEditor.Search;
#endif
using UnityEngine.Video;
 [AddComponentMenu("")] public class CharityBaseInternal : MonoBehaviour
{
	private ClickableBaseInternal _clickable;
    // Use this for initialization
    void Start()
    {
	    long id = GetComponent<NetworkedObject>().OwnerID;
	    string name = "";
	    App.AppBootstrap.GetUserInfo(delegate (UserProfile profile)
	    {
		    if (profile != null)
		    {
			    name = profile.UserName;
		    }
	    }, (uint)id);
	    _clickable = gameObject.AddComponent<ClickableBaseInternal>();
	    _clickable.OnClick = delegate { UIManager.CharityWin.Show((uint)id, name); };
    }
}
