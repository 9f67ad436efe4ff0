using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Live room objects window.
/// </summary>
[AddComponentMenu("")]
public class LiveRoomObjectsWin : MonoBehaviour
{
    /// <summary>
    /// The live room list item template.
    /// </summary>
    public LiveRoomObjectListItem Template;

    /// <summary>
    /// The container.
    /// </summary>
    public RectTransform Container;

    /// <summary>
    /// The container glg.
    /// </summary>
    public GridLayoutGroup ContainerGLG;

    /// <summary>
    /// The spawned objects.
    /// Used for freeing up memory on garbage collection, want to keep this in scope until we move to a new scene
    /// </summary>
    private List<GameObject> _spawned = new List<GameObject>();

    /// <summary>
    /// Eables the template on startup.
    /// </summary>
    public void Start()
    {
        Template.gameObject.SetActive(false);
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    public void OnEnable()
    {
    }

    /// <summary>
    /// Updates from area.
    /// </summary>
    public void UpdateFromArea()
    {
        foreach (var item in _spawned)
        {
            Destroy(item);
        }
        _spawned.Clear();

        foreach (var furn in FindObjectsOfType<RoomFurnitureBaseInternal>())
        {
            var obj = Instantiate(Template.gameObject);
            _spawned.Add(obj);
            obj.SetActive(true);
            obj.transform.SetParent(Container, false);
            obj.GetComponent<LiveRoomObjectListItem>().Setup(furn);
        }
    }
}
