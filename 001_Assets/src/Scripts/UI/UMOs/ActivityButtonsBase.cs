/*
 * Keeps a static list of clickable actions and rebuilds a horizontal row of buttons from a hidden
 * template whenever that list changes. The one instance stores itself in Awake as the shared
 * _self, and every static entry point does nothing until that has happened. ShowButton and
 * ClearButton edit the action list and then call ShowButtons. ShowButtons destroys the old
 * buttons, clones the template once per action, shifts each clone right by the widths already
 * placed, and shows the panel only while at least one action remains. Hide empties both lists and
 * deactivates the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ActivityButtonsBaseInternal : MonoBehaviour {
    public SWButtonBaseInternal ButtonTemplate;
    private static List<SWButtonBaseInternal> _buttonList;
    private static List<ClickableAction> _clickableActionList;
    /// <summary>
    /// Shared instance that the static methods work through; it stays null until Awake runs, so
    /// earlier calls are ignored.
    /// </summary>
    private static ActivityButtonsBaseInternal _self;

    private void Awake() {
        _self = this;
        gameObject.SetActive(false);
        // First sibling is drawn first by the UI, so this row sits behind the other children of
        // the same parent.
        transform.SetAsFirstSibling();
        // The template itself is never shown; only its clones become visible.
        ButtonTemplate.gameObject.SetActive(false);
        _buttonList = new List<SWButtonBaseInternal>();
        _clickableActionList = new List<ClickableAction>();
    }

    public static void ShowButton(ClickableAction action) {
        if(_self != null) {
            for(var i = 0; i < _clickableActionList.Count; i++) {
                // Uses == on the action, so a different object with the same Name is still added
                // as another button.
                if(_clickableActionList[i] == action)
                    return; // we already have this button, ignore
            }
            lock(_clickableActionList) _clickableActionList.Add(action);
            ShowButtons();
        }
    }

    public static void ClearButton(string buttonName) {
        if(_self != null) {
            for(var i = 0; i < _clickableActionList.Count; i++) {
                if(_clickableActionList[i].Name == buttonName) {
                    // Removes only the first action with a matching Name, and returns right after
                    // because the removal shifts the later indexes.
                    lock(_clickableActionList) _clickableActionList.RemoveAt(i);
                    ShowButtons();
                    return;
                }
            }
        }
    }

    public static void Hide() {
        if(_self != null) {
            _self.ClearButtonList();
            _clickableActionList.Clear();
            _self.gameObject.SetActive(false);
        }
    }

    public static void ShowButtons() {
        if(_self != null) {
            if(_self.ButtonTemplate != null) {
                // With no actions left, control falls through to the deactivation below.
                if(_clickableActionList.Count > 0) {
                    _self.ClearButtonList();

                    var leftOffset = 0f;
                    for(var i = 0; i < _clickableActionList.Count; i++) {
                        var clickableAction = _clickableActionList[i];
                        leftOffset += _self.AddButton(clickableAction, leftOffset);
                    }
                    _self.gameObject.SetActive(true);
                    return;
                }
            }
        }
        if(_self != null)
            _self.gameObject.SetActive(false);
    }

    private float AddButton(ClickableAction clickableAction, float leftOffset) {
        var obj = Instantiate(ButtonTemplate.gameObject);
        obj.transform.SetParent(ButtonTemplate.transform.parent, false);
        obj.transform.position = new Vector3(ButtonTemplate.transform.position.x + leftOffset,
                                             ButtonTemplate.transform.position.y,
                                             ButtonTemplate.transform.position.z);
        // Width is 12 per character with a minimum of 6 characters: "Inventory" (9 chars) gives
        // 108, and any name of 6 or fewer characters gives 72.
        float width = (clickableAction.Name.Length > 6 ? clickableAction.Name.Length : 6) * 12;
        obj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        obj.SetActive(true);

        var button = obj.GetComponent<SWButtonBaseInternal>();
        if(button != null) {
            if(button.ButtonText == null)
                button.ButtonText = obj.GetComponentInChildren<Text>();
            if(button.ButtonText != null)
                button.ButtonText.text = clickableAction.Name;
            button.ToolTipText = clickableAction.Tooltip;
            // Hide clears every button, not only this one, when the clicked action has
            // RemoveAfterClick set.
            button.onClick.AddListener(() => {
                clickableAction.OnClick();
                if(clickableAction.RemoveAfterClick)
                    Hide();
            });
            _buttonList.Add(button);
        }

        // Adds a 5-unit gap: two buttons of width 72 and 108 put the second at +77 and a third at
        // +77+113 = 190.
        return width + 5; //the return value will be the offset for the next button
    }

    private void ClearButtonList() {
        if(_buttonList != null) {
            for(var i = 0; i < _buttonList.Count; i++) {
                DestroyObject(_buttonList[i].gameObject);
            }
            _buttonList.Clear();
        }
    }
}
