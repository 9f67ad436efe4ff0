/*
 * Download window: forcing it open hides the close button, the download button opens a URL built
 * from the API base, and closing hides the window.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class DownloadWinBaseInternal : MonoBehaviour
{
    public GameObject CloseBtnObj;

    public void ForceShowDownload()
    {
        CloseBtnObj.SetActive(false);
        gameObject.SetActive(true);
    }

    public void DownloadBtn_OnClick()
    {
        // Replaces every "worldapi" in BaseUrl with "download".
        UIBaseInternal.OpenURL(AppBootstrap.BaseUrl.Replace("worldapi", "download"), false, false);
    }

    public void CloseBtn_OnClick()
    {
        gameObject.SetActive(false);
    }
}
