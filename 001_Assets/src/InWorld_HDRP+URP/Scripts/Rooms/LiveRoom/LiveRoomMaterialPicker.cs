/*
 * Holds the template row and the container that material picker groups are cloned into.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomMaterialPicker : MonoBehaviour
{
    public LiveRoomMaterialPickerItem Template;
    public RectTransform Container;
}
