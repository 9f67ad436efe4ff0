using UnityEngine;

// The window telling the user to download the client again: the server forced it, so it shows on top of all others.
[AddComponentMenu("")]
public class DownloadWinBaseInternal : MonoBehaviour
{
    public void ForceShowDownload()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }
}
