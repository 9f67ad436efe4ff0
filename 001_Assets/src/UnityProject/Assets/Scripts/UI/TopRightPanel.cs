/*
 * Drives the top-right HUD: currency balances, the unread-mail badge, the online/offline
 * indicator, a minimap that scrolls under the avatar with landmark and other-avatar markers, and a
 * quest tracker list. Markers and quest rows are pooled: each refresh reuses existing clones by
 * index, clones a template when more are needed and destroys the surplus. SetMiniMap supplies the
 * bounds that the minimap update, marker placement and zoom clamping all share, so it needs to run
 * before them. SetQuestStep switches the tracker into single-step mode, where RefreshQuests does
 * nothing until ClearQuestStep clears the flag and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using ValviVik.Teldevik.Utility;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

/// <summary>
/// Serializable so Unity can show and edit it in the Inspector; pairs a landmark type with its
/// sprite and label.
/// </summary>
[Serializable]
public class MapIcon
{
    public LandmarkType Type;
    public Sprite Icon;
    public string DisplayName;
}

[AddComponentMenu("")]
public class TopRightPanelBaseInternal : MonoBehaviour
{
    public GameObject CurrencyObj;
    public GameObject OnlineObj;
    public GameObject OfflineObj;

    public Text MiosValueTxt;
    public SWButtonBaseInternal AddCreditsBtn;

    public Text CreditsValueTxt;

    public SWButtonBaseInternal MailBtn;
    public GameObject UnreadmailObj;
    public Text UnreadMailTxt;

    public Text RoomNameTxt;
    public SWButtonBaseInternal CloseBtn;

    public SWButtonBaseInternal MapImageBtn;
    public RawImage MiniMapImg;

    public SWButtonBaseInternal ZoomInBtn;
    public SWButtonBaseInternal ZoomResetBtn;
    public SWButtonBaseInternal ZoomOutBtn;

    public GameObject MarkPlayer;
    public GameObject MarkLandmark;
    public GameObject MarkOtherAvatar;

    /// <summary>
    /// Avatar world position the minimap was last laid out for; UpdateMiniMap skips work while it
    /// is unchanged, unless forced.
    /// </summary>
    private Vector3 _prevPosition;
    /// <summary>
    /// World-space x/z rectangle of the map, set by SetMiniMap; its size drives the image scale and
    /// the zoom upper bound.
    /// </summary>
    private Rect _mapBounds;
    /// <summary>
    /// World units shown across the minimap, so a smaller value means zoomed in; 200 matches the
    /// reset button.
    /// </summary>
    private float _minimapZoomDistance = 200;
    /// <summary>
    /// Pooled landmark marker clones, matched by index to the enumeration order of
    /// WorldManager.Landmarks.
    /// </summary>
    private List<GameObject> _landMarks = new List<GameObject>();
    private List<GameObject> _otherAvatars = new List<GameObject>();

    public GameObject OriginalQuestObj;
    public RectTransform QuestsContentRect;
    public Scrollbar QuestScrollbar;
    public RectTransform QuestTrackerRect;
    public InputField SearchInput;
    /// <summary>
    /// Clones of OriginalQuestObj, one per displayed quest, in stacking order.
    /// </summary>
    private List<QuestItemBaseInternal> _questItems = new List<QuestItemBaseInternal>();
    /// <summary>
    /// While true, RefreshQuests returns without touching the list so the single step shown by
    /// SetQuestStep stays.
    /// </summary>
    private bool _showSingleQuestStep;

    public void BalanceRefreshBtnOnClick()
    {
        UIBaseInternal.RefreshBalance();
    }

    public void AddCreditsBtnOnClick()
    {
        // Guests get a registration prompt instead of the store, and the return keeps the store
        // from opening.
        if (Session.IsGuest) // Guest
        {
            Analytics.TrackEvent("Open Window (Guest)");
            ConfirmWinBaseInternal.Instance.Show(PlatformChecks.ShowRegistration, null, "",
                Translation.Get("ConfirmRegister"), Translation.Get("ButtonRegisterNow"),
                Translation.Get("ButtonNotNow"));
            return;
        }

        UIBaseInternal.RefreshBalance();
        PlatformChecks.OpenCreditsStore();
        Analytics.TrackEvent("Open Window");
    }

    public void MailBtnOnclick()
    {
        
        if (UIManager.MailWin.gameObject.activeSelf)
        {
            UIManager.MailWin.Hide();
        }
        else
        {

            UIManager.MailWin.Show();
        }
    }

    public void UpdateMailNotification()
    {
        var mailCount = 0;
        // The count stays 0 when Mail or its Messages are null, which hides the badge; otherwise
        // it comes from NewMail.
        if (Session.Mail != null)
        {
            if (Session.Mail.Messages != null)
            {
                mailCount = Session.Mail.NewMail;
            }
        } 
        
        UnreadMailTxt.text = mailCount.ToString();
        UnreadmailObj.SetActive(mailCount > 0);
    }

    public void UpdateBalance()
    {
        // "#,0" adds group separators and drops decimals, e.g. 1234567 shows as "1,234,567" under
        // a culture that uses commas.
        MiosValueTxt.text = Session.Silver.ToString("#,0");
        CreditsValueTxt.text = Session.Credits.ToString("#,0");
    }

    public void OfflineBtnOnClick()
    {
        NetworkBaseInternal.ReConnect();
    }

    //Update OnLine/OffLine
    void LateUpdate()
    {
        // Keying on OfflineObj means SetActive runs only when the connection state changes, not
        // every frame; OnlineObj is kept opposite to it.
        if (NetworkBaseInternal.IsConnected)
        {
            // If offline object is active but we are online then show the online object and hide the offline object
            if (OfflineObj.activeSelf)
            {
                OnlineObj.SetActive(true);
                OfflineObj.SetActive(false);
            }
        }
        else
        {
            // If offline object is not active but we are offline then hide the online object and show the offline object
            if (!OfflineObj.activeSelf
            )
            {
                OnlineObj.SetActive(false);
                OfflineObj.SetActive(true);
            }
        }
    }

    public void SetMiniMap(Texture texture, Rect mapBounds)
    {
        MiniMapImg.texture = texture;
        _mapBounds = mapBounds;
        RoomNameTxt.text = WorldManager.GetRoomName();
    }

    public void UpdateMiniMap(bool forceUpdate = false)
    {
        var position = WorldManager.GetAvatarPosition();
        if (position == null)
        {
            return;
        }

        // A forced update is needed after a zoom change, because the avatar may not have moved.
        if (forceUpdate || _prevPosition != position.transform.position)
        {
            _prevPosition = position.transform.position;
            var positon2 = new Vector2(position.transform.position.x,
                position.transform.position.z);
            // Scales the image by map size over zoom, e.g. a 1000-unit-wide map at zoom 200 gives
            // x scale 5.
            MiniMapImg.rectTransform.localScale = new Vector3(_mapBounds.width / _minimapZoomDistance,
                _mapBounds.height / _minimapZoomDistance, 1);
            // So firstly we can get how many unit per pixel in map
            var unitPerPxX = MiniMapImg.rectTransform.rect.width / _minimapZoomDistance;
            var unitPerPxY = MiniMapImg.rectTransform.rect.height / _minimapZoomDistance;
            // Next we can calculate (_mapBounds.min.x-position.transform.position.x) will be near to our position
            MiniMapImg.transform.localPosition = new Vector3((_mapBounds.x - positon2.x) * unitPerPxX,
                (_mapBounds.y - positon2.y) * unitPerPxY);
            // Update Landmark
            var index = 0;
            var points2 = new Vector2();
            foreach (var m in WorldManager.Landmarks)
            {
                // Landmark offset from the avatar in x/z, converted to pixels; a landmark 50 units
                // east at 1 pixel per unit lands at x = 50.
                points2 = new Vector2((m.Position.x - positon2.x) * unitPerPxX,
                    (m.Position.z - positon2.y) * unitPerPxY);

               
                if (index < _landMarks.Count)
                {
                    _landMarks[index].transform.localPosition = points2;
                }
                else
                {
                    // Parenting with worldPositionStays false keeps the clone's local layout under
                    // the same parent as the template.
                    var lm = GameObject.Instantiate(MarkLandmark);
                    lm.transform.SetParent(MarkLandmark.transform.parent, false);
                    lm.transform.localPosition = points2;
                    _landMarks.Add(lm);
                    lm.SetActive(true);
                }

                index++;
            }
            // Index is not advanced because RemoveAt shifts the next surplus marker into the same
            // slot.
            while (index < _landMarks.Count)
            {
                GameObject.DestroyObject(_landMarks[index].gameObject);
                _landMarks.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Runs on every call, unlike the landmark pass, since other avatars move on their own; it
    /// reuses the current zoom without rescaling the image.
    /// </summary>
    public void UpdateMarksPosition()
    {
        var position = WorldManager.GetAvatarPosition();
        if (position == null)
        {
            return;
        }

        var positon2 = new Vector2(position.transform.position.x,
            position.transform.position.z);
        var unitPerPxX = MiniMapImg.rectTransform.rect.width / _minimapZoomDistance;
        var unitPerPxY = MiniMapImg.rectTransform.rect.height / _minimapZoomDistance;
        var index = 0;
        var points2 = new Vector2();
        // Update Other avatar
        foreach (var a in WorldManager.avatarComponents)
        {
            // Null entries are skipped without consuming a marker, so the pool size matches only
            // live avatars.
            if(a.Value==null)
            { continue; }
            
            points2 = new Vector2((a.Value.transform.position.x - positon2.x) * unitPerPxX,
                (a.Value.transform.position.z - positon2.y) * unitPerPxY);
            if (index < _otherAvatars.Count)
            {
                _otherAvatars[index].transform.localPosition = points2;
            }
            else
            {
                var oa = GameObject.Instantiate(MarkOtherAvatar);
                oa.transform.SetParent(MarkOtherAvatar.transform.parent, false);
                oa.transform.localPosition = points2;
                _otherAvatars.Add(oa);
                oa.SetActive(true);
            }

            index++;
        }
        while (index < _otherAvatars.Count)
        {
            GameObject.DestroyObject(_otherAvatars[index].gameObject);
            _otherAvatars.RemoveAt(index);
        }
    }

    public void CloseBtnOnClick()
    {
        UIManager.ExitWin.Show();
    }

    public void MapImageOnClick()
    {
        UIManager.RoomInfoWin.Show(WorldManager.GetRoomData());
    }

    public void ZoomInBtnOnClick()
    {
        // Dividing by 1.5 zooms in, e.g. 200 becomes about 133.3 before clamping.
        SetZoomDistance(_minimapZoomDistance / 1.5f);
    }

    public void ZoomInResetOnClick()
    {
        SetZoomDistance(200);
    }

    public void ZoomInOutOnClick()
    {
        // Multiplying by 1.5 zooms out, e.g. 200 becomes 300 before clamping.
        SetZoomDistance(_minimapZoomDistance * 1.5f);
    }

    private void SetZoomDistance(float distance)
    {
        _minimapZoomDistance = distance;

        // Upper bound is the shorter map side, so the view never spans more than the map.
        var maxRangeZoomDistance = Math.Min(_mapBounds.width, _mapBounds.height);
        if (_minimapZoomDistance > maxRangeZoomDistance)
        {
            _minimapZoomDistance = maxRangeZoomDistance;
        }

        // Lower bound is the larger image side and is checked last, so it wins on conflict; with a
        // 1000x800 map and a 150x150 rect, 133.3 is raised to 150.
        var minRangeZoomDistance = Math.Max(MiniMapImg.rectTransform.rect.width, MiniMapImg.rectTransform.rect.height);
        if (_minimapZoomDistance < minRangeZoomDistance)
        {
            _minimapZoomDistance = minRangeZoomDistance;
        }

        // Forces a relayout so the new scale applies even if the avatar is still.
        UpdateMiniMap(true);
    }

    private void Awake()
    {
        MapImageBtn.ToolTipText = Translation.Get("RoomInfoBtnTip");
    }


    public void SetQuestStep(string title, string description)
    {
        _showSingleQuestStep = true;
        // Hides the scrollbar and pooled rows without destroying them, and reuses the template
        // object itself to show the single step.
        QuestScrollbar.gameObject.SetActive(false);

        // Hide items
        for (var i = 0; i < _questItems.Count; i++)
        {
            _questItems[i].gameObject.SetActive(false);
        }

        QuestItemBaseInternal script = OriginalQuestObj.GetComponent<QuestItemBaseInternal>();
        var height = script.Init(0, title, description, 15, 20);

        // Reset size
        QuestTrackerRect.gameObject.SetActive(true);
        // Single-step mode uses a fixed tracker height of 300 instead of the content-driven height
        // RefreshQuests computes.
        QuestTrackerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300);
    }

    public void ClearQuestStep()
    {
        _showSingleQuestStep = false;
        // Hides the template again, since in single-step mode it was the visible row, then
        // rebuilds the normal list.
        OriginalQuestObj.SetActive(false);
        RefreshQuests();
    }


    public void RefreshQuests()
    {
        if (!_showSingleQuestStep)
        {
            var index = 0;
            float totalHeight = 0;
            foreach (var v in QuestManager.Quests)
            {
                var q = v.Value;
                var stepIndex = -1;
                // Current status
                if (q.Steps.Length > 0 && q.CurrentStep >= 0 && q.CurrentStep < q.Steps.Length)
                {
                    stepIndex = q.CurrentStep;
                }

                // Only quests with Status 10 and a valid step are listed; the title shows
                // progress, e.g. "Title (2/5)", and %PLAYER% in the hint becomes the user name.
                if (q.Status == 10 && stepIndex != -1)
                {
                    if (index < _questItems.Count)
                    {
                        // Resets the row to the template position, then offsets it by the
                        // accumulated height so rows stack; Init returns this row's height.
                        _questItems[index].transform.position = OriginalQuestObj.transform.position;
                        _questItems[index].MoveItem(totalHeight);
                        totalHeight += _questItems[index].Init(q.QuestID,
                            $"{q.QuestTitle} ({q.CurrentStep}/{q.Steps.Length})",
                            q.Steps[stepIndex].Hint.Replace("%PLAYER%", Session.UserName), 15, 20);
                    }
                    else
                    {
                        totalHeight += AddQuestItem(q.QuestID,
                            $"{q.QuestTitle} ({q.CurrentStep}/{q.Steps.Length})",
                            q.Steps[stepIndex].Hint.Replace("%PLAYER%", Session.UserName), totalHeight);
                    }

                    index++;
                }
            }

            // Hide rest of items
            while (index < _questItems.Count)
            {
                GameObject.DestroyObject(_questItems[index].gameObject);
                _questItems.RemoveAt(index);
            }

            // Content is never shorter than its viewport.
            if (totalHeight < QuestsContentRect.rect.height)
            {
                totalHeight = QuestsContentRect.rect.height;
            }

            //Set UI
            QuestTrackerRect.gameObject.SetActive((index > 0));
            // Tracker height is content plus 100, capped at Screen.height - 120; on an 800-pixel
            // screen with 750 of content, 850 is capped to 680.
            QuestTrackerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                totalHeight + 100 > (Screen.height - 120) ? (Screen.height - 120) : totalHeight + 100);
            QuestsContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHeight);

            // show scrollbar to bottom
            QuestScrollbar.value = 1;
            // The scrollbar shows only when its handle covers under 99% of the track, meaning the
            // content overflows.
            QuestScrollbar.gameObject.SetActive((QuestScrollbar.size < 0.99f));
        }
    }

    private float AddQuestItem(int questId, string title, string description, float totalHeight = 0)
    {
        float height = 0;
        var q = GameObject.Instantiate(OriginalQuestObj);
        q.transform.SetParent(OriginalQuestObj.transform.parent, false);
        q.transform.position = OriginalQuestObj.transform.position;
        // If the clone lacks the component it returns 0 and is never added to _questItems, so
        // later refreshes do not reuse or destroy it.
        var qid = q.GetComponent<QuestItemBaseInternal>();
        if (qid != null)
        {
            height = qid.Init(questId, title, description, 15, 20);
            _questItems.Add(qid);
            qid.MoveItem(totalHeight);
        }

        return height;
    }
}
