/*
 * One row in a list of room lights. Setup copies a light's ID, name, colour and intensity into the
 * row and subscribes to the brightness scrollbar. Colour and brightness edits reach the light
 * through LightChanged, which sends the stored SelectedColor and the scrollbar value together.
 * Setup must run before any edit, because it is the only place that sets _light. SelectColour only
 * stores the colour and does not push it to the light.
 */
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomColourEntry : MonoBehaviour
{
    public string ID;
    public Color SelectedColor;
    public Scrollbar Brightness;
    public Text Name;

    public void SelectColour(string hexColor)
    {
        var c = (ObjectSpawner.HexToColor(hexColor));

        SelectedColor = c;
    }


    public void OpenPicker()
    {
        // Only the second callback passed to Show does anything: it stores the picked colour and
        // pushes it to the light straight away.
        UIManager.ColorPickerWin.Show(
            (color) =>
            {
            },
            (color) =>
            {
                SelectedColor = color;
                LightChanged();
            },
            () =>
            {
            }, SelectedColor, Vector3.zero);
    }

    /// <summary>
    /// Setup the specified item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void Setup(RoomLightBaseInternal item)
    {
        _light = item;
        ID = item.ID;
        Name.text = item.Name;
        SelectedColor = item.CurrentColor;
        Brightness.value = item.CurrentIntensity;
        Brightness.onValueChanged.AddListener(OnScrollChange);
    }

    private RoomLightBaseInternal _light;

    private void OnScrollChange(float arg0)
    {
        // This debounces scrollbar moves: each move cancels the pending push and schedules a new
        // one 0.1 s later, so a drag sends one update once it pauses.
        CancelInvoke(nameof(LightChanged));
        Invoke(nameof(LightChanged), 0.1f);
    }

    public void LightChanged()
    {
        _light.SetFromNetwork(SelectedColor, Brightness.value);
    }
}
