/*
 * Root of the live room tool windows, holding references to each sub-window and toolbar button. It
 * exposes itself through a static Instance so other code, such as room material loading, can reach
 * the material cache.
 */
using App;
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomWindow : MonoBehaviour
{
    
    public LiveRoomColourWin LightsWin;
    public LiveRoomTemplateWin TemplatesWin;
    public LiveRoomMaterialWin MaterialWin;
    public LiveRoomOptionsWin OptionsWin;
    public LiveRoomObjectsWin ObjectsWin;
    public LiveRoomPropertiesWin PropertyWin;
    public LiveRoomFloorsWin FloorsWin;
    public LiveRoomFloorWin FloorWin;
    
    public Text InventoryButtonTxt;
    public Button ButtonToolSelect;
    public Button ButtonToolMove;
    public Button ButtonToolRotate;
    
    public Button ButtonTranslate;
    public Button ButtonRotate3D;
    public Button ButtonScale;
    
    public Button ButtonCamRoom;
    public Button ButtonCamFree;
    public Button ButtonCamAvatar;

    public GameObject SelectedToolbar;
    public GameObject ButtonAllAreasObj;
    
    public static LiveRoomWindow Instance;
    
    public void Awake()
    {
        // Set in Awake, so Instance points to the most recently awakened window.
        Instance = this;
        
        FloorsWin.Hide();
        FloorWin.Hide();
    }
    
}
