/*
 * Builds a click-positioned popup menu from a list of actions, with all state held in static
 * fields shared through the one awoken instance. ShowMenu clones a hidden button template for each
 * action, sizes the menu from the longest action name, and opens it at the mouse. Reopening with
 * the same list instance reuses the existing buttons and only moves the menu. While active, Update
 * closes the menu when the left mouse button is held outside its rectangle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;


[AddComponentMenu("")]
public class PopMenuBaseInternal : MonoBehaviour {

	//   Variables
    public SWButtonBaseInternal ButtonTemplate;
    public RectTransform        MenuRect;
    public GridLayoutGroup      ButtonsGLG;

	//   Private instance members
    private static List<SWButtonBaseInternal>   _buttonList;
    private static List<ClickableAction>        _clickableActionList;
    private static PopMenuBaseInternal          _self = null;
    private static float                        _menuWidth;
    private static float                        _menuHeight;
    private static Vector3                      _menuPosition;


	//   Private methods
	private void Awake()
	{
		_self = this;
        gameObject.SetActive(false);
        // The template stays hidden; only its clones are shown as menu entries.
        ButtonTemplate.gameObject.SetActive(false);
        _buttonList = new List<SWButtonBaseInternal>();
        // Null ensures the first ShowMenu call always builds buttons.
        _clickableActionList = null;
    }

    private void Update()
    {
        if (Input.GetMouseButton(0)) 
        {
            // _menuPosition is treated as the top-left corner: the menu spans right by _menuWidth
            // and down by _menuHeight.
            if (  (Input.mousePosition.x < _menuPosition.x) 
                ||(Input.mousePosition.x > _menuPosition.x+_menuWidth)
                ||(Input.mousePosition.y > _menuPosition.y)
                ||(Input.mousePosition.y < _menuPosition.y-_menuHeight)
                )
                Hide();
        }       
    }

	//   Public methods

    public static void ShowMenu(List<ClickableAction> list) {
        if (_self != null) {
        	if (_self.ButtonTemplate != null && list != null) {
        		if (list.Count > 0) {
        			// Comparison is by reference, so a changed list passed as the same object
        			// keeps its old buttons.
        			if (_clickableActionList != list) {
                        _clickableActionList = list;
		        		ClearButtonList();

		        		// Eight is the minimum width in characters, so short names still give a
		        		// button 80 units wide.
		        		int longestButtonName = 8;
		        		for (int a = 0; a < list.Count; a++) {
		        			_self.AddButton(list[a]);
		        			if (list[a].Name.Length > longestButtonName) longestButtonName = list[a].Name.Length;
		        		}

		        		_self.InitMenu(list.Count, longestButtonName);
                    }
	        		// The menu's top-left corner is placed at the mouse, and that position is
	        		// stored for the outside-click test.
	        		_self.gameObject.transform.position = _menuPosition = Input.mousePosition;
	        		_self.gameObject.SetActive(true);
	        	}
        	}
        }
    }

    public static void Hide() {
        if (_self != null) {
            _self.gameObject.SetActive(false);
        }
    }

    //private methods
    private void InitMenu(int buttonNumber, int buttonTextLength) {
        // Ten units per character: a 12-character longest name gives 120-wide cells and a 130-wide
        // menu; three buttons of 30 height give a menu 100 high.
        float buttonWidth = buttonTextLength * 10;

        ButtonsGLG.cellSize = new Vector2 (buttonWidth, ButtonsGLG.cellSize.y);
        _menuWidth = buttonWidth + 10;
        _menuHeight = ButtonsGLG.cellSize.y * buttonNumber + 10;

        MenuRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _menuWidth);
        MenuRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _menuHeight);
    }

    private static void ClearButtonList() {
        if (_buttonList != null) {
            for (int a = 0; a < _buttonList.Count; a++) {
            	if (_buttonList[a] != null) {
	                // Only the cloned buttons are destroyed; the template is never added to the
	                // list.
	                GameObject.DestroyObject(_buttonList[a].gameObject);
                }
            }
            _buttonList.Clear();
        }
    }

    private void AddButton(ClickableAction clickableAction) {
        GameObject go = (GameObject)Instantiate(ButtonTemplate.gameObject);
        // Parenting to the template's parent with worldPositionStays false places clones in the
        // same layout group, which arranges them.
        go.transform.SetParent(ButtonTemplate.transform.parent, false);
        go.transform.position = ButtonTemplate.transform.position;
        go.SetActive(true);

        SWButtonBaseInternal b = go.GetComponent<SWButtonBaseInternal>();
        if (b != null) {
            if (b.ButtonText == null) {
                b.ButtonText = go.GetComponentInChildren<Text>();
            }
            if (b.ButtonText != null) {
                b.ButtonText.text = clickableAction.Name;
            }
            // The lambda captures this action, so each button calls its own entry; actions with
            // RemoveAfterClick also close the menu.
            b.onClick.AddListener(() => {
                clickableAction.OnClick();
                if (clickableAction.RemoveAfterClick) Hide();
            });
            b.ToolTipText = clickableAction.Tooltip;

            // Clones without an SWButtonBaseInternal component are shown but never tracked, so
            // ClearButtonList does not remove them.
            _buttonList.Add(b);
        }
    }
}
