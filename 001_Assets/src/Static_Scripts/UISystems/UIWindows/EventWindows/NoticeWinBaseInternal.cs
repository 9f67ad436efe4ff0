/*
 * Shows stacked notification items that slide into place, plus a centred help tip that fades in
 * and out. Init must run before Notify, because it hides the templates and creates the queue.
 * Notify clones a template item, queues it and animates the stack, and RemoveNotice drops the
 * oldest item and animates the rest. Each notification is also passed on as a system message. Help
 * tips share one centre panel, and a counter keeps it visible until the last scheduled close.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using ValviVik.Teldevik.Interface.Translation;

[AddComponentMenu("")]
public class NoticeWinBaseInternal : MonoBehaviour, App.IWindowHost
{
    public RectTransform NoticeWinRect;
    public RectTransform OriginalNoticeItemRect;

    /// <summary>
    /// The oldest notice comes first, and queue position i sets an item's target height of -i *
    /// _itemHeight.
    /// </summary>
    private Queue<NoticeItemBaseInternal> _noticeItems;
    private float _itemHeight;

    public GameObject CenterNoticeWin;
    public Text CenterNoticeTxt;
    public Image CenterBackgroundImg;

    private int _numberDisplaying;

    public void OnEnable()
    {
        // The first instance to be enabled registers itself, and later ones leave the registration
        // alone.
        if (App.ChatWindowRegistry.NoticeWin == null)
        {
            App.ChatWindowRegistry.NoticeWin = this;
        }
    }

    public void Init()
    {
        OriginalNoticeItemRect.gameObject.SetActive(false);
        CenterNoticeWin.SetActive(false);
        gameObject.SetActive(true);
        _noticeItems = new Queue<NoticeItemBaseInternal>();
        _itemHeight = OriginalNoticeItemRect.rect.height;
    }

    public void Notify(TranslatableString title, TranslatableString description, Constants.NoticeType type = Constants.NoticeType.Info)
    {
        Notify(title.ToString(), description.ToString(), type);
    }

    public void Notify(string title, string description, Constants.NoticeType type = Constants.NoticeType.Info)
    {
        transform.SetAsLastSibling();
        GameObject notice = Instantiate(OriginalNoticeItemRect.gameObject) as GameObject;
        notice.transform.SetParent(OriginalNoticeItemRect.transform.parent, false);

        // The new item starts one row above its slot. With 2 items queued and height 30, it is
        // placed at -30 and slides to -60.
        notice.transform.localPosition = new Vector3(notice.transform.localPosition.x, (1 - _noticeItems.Count) * _itemHeight, notice.transform.localPosition.z);

        NoticeItemBaseInternal noticeItem = notice.GetComponent<NoticeItemBaseInternal>();

        if (noticeItem != null)
        {
            noticeItem.Init(title, description, type);
            _noticeItems.Enqueue(noticeItem);
            DisplayItems();
        }

        // The " - " separator is added only when both parts are non-empty, so a title alone is
        // queued as just the title.
        UIBaseInternal.QueueSystemMessage(title + ((!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(description)) ? " - " : "") + description);
    }

    public void RemoveNotice()
    {
        if (_noticeItems.Count > 0)
        {
            NoticeItemBaseInternal noticeItem = _noticeItems.Dequeue();

            if (noticeItem != null)
            {
                // Only an item that is still active is disposed. The remaining items then move up
                // a row.
                if (noticeItem.gameObject.activeSelf)
                {
                    noticeItem.Disposal();
                }
            }

            DisplayItems();
        }
    }

    public void DisplayItems()
    {
        LeanTween.init();
        // Tweens v from _itemHeight to 0 over 0.5 seconds. Each item away from its slot is set v
        // above or below it, on the side it started from, and ends exactly on the slot.
        LTDescr itemUpdateHandle = LeanTween.value(gameObject, (float v) =>
        {
            int i = 0;

            foreach (NoticeItemBaseInternal item in _noticeItems)
            {
                if (item != null)
                {
                    if (item.transform.localPosition.y != -i * _itemHeight)
                    {
                        float distance = item.transform.localPosition.y > -i * _itemHeight ? -i * _itemHeight + v : -i * _itemHeight - v;
                        item.transform.localPosition = new Vector3(item.transform.localPosition.x, distance, item.transform.localPosition.z);
                    }
                }

                i++;
            }
        }, _itemHeight, 0, 0.5f);
    }

    public void ShowHelpTip(string title, string text, float displayTime = 10)
    {
        // Counts overlapping tips. Each call schedules its own CloseHelpTip after displayTime
        // seconds.
        _numberDisplaying++;

        CenterNoticeTxt.text = "<b>" + title + "</b> " + text;
        // Text and background start fully transparent and fade to opaque white over one second.
        Color color = new Color(1, 1, 1, 0);
        CenterBackgroundImg.color = color;
        CenterNoticeTxt.color = color;
        CenterNoticeWin.SetActive(true);

        LeanTween.init();
        LTDescr fadeInHandle = LeanTween.value(gameObject, (float v) =>
        {
            Color fadeInColor = new Color(1, 1, 1, v);
            CenterBackgroundImg.color = fadeInColor;
            CenterNoticeTxt.color = fadeInColor;
        }, 0, 1, 1);

        LTDescr HideHandle = LeanTween.delayedCall(displayTime, CloseHelpTip);
    }

    public void ForceCloseHelpTip()
    {
        _numberDisplaying = 0;
        CenterNoticeWin.SetActive(false);
    }

    private void CloseHelpTip()
    {
        // Only the close that matches the last open tip fades the panel out. For example, tips at
        // 0 s and 5 s with 10 s each close at 15 s.
        _numberDisplaying--;

        if (_numberDisplaying < 1)
        {
            // Resetting to 0 keeps the count from going negative after ForceCloseHelpTip has
            // already set it to 0.
            _numberDisplaying = 0;
            LTDescr fadeOutHandle = LeanTween.value(gameObject, (float v) =>
            {
                // Unity's null check skips the fade once this component has been destroyed.
                if (this != null)
                {
                    Color fadeOutColor = new Color(1, 1, 1, v);
                    CenterBackgroundImg.color = fadeOutColor;
                    CenterNoticeTxt.color = fadeOutColor;
                }
            }, 1, 0, 0.8f);

            // Hiding after 1 s lets the 0.8 s fade finish first.
            LTDescr hideHandle = LeanTween.delayedCall(1, () =>
            {
                CenterNoticeWin.SetActive(false);
            });
        }
    }
}
