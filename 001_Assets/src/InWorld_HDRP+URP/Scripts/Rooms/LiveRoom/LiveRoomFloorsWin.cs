using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class LiveRoomFloorsWin : MonoBehaviour
{
    /// <summary>
    /// The list item template.
    /// </summary>
    public LiveRoomFloorListItem Template;

    /// <summary>
    /// The container.
    /// </summary>
    public RectTransform Container;

    /// <summary>
    /// The container glg.
    /// </summary>
    public GridLayoutGroup ContainerGLG;

    /// <summary>
    /// The floor list.
    /// </summary>
    private List<LiveRoomFloorListItem> _floorList = new List<LiveRoomFloorListItem>();

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public void Awake()
    {
        Template.gameObject.SetActive(false);
    }

    public void Show()
    {
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
