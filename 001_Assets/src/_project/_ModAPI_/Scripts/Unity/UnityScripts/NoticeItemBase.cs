/*
 * Shows one notification toast. Init fills title and description, picks an icon sprite by notice
 * type, fades the toast in over one second and schedules Close after seven seconds. Close fades it
 * out, and Disposal destroys the object and tells the notice window that a notice was removed.
 * Each toast therefore lives about eight seconds.
 */
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class NoticeItemBaseInternal : MonoBehaviour 
{
    public Image BackgroundImg;
    public Image IconImg;
    public Text TitleTxt;
    public Text DescriptionTxt;
    public Sprite InfoSprite;
    public Sprite WarningSprite;
    public Sprite ErrorSprite;
    public Sprite RewardSprite;
    public Sprite LossSprite;
    public Sprite OnlineSprite;
    public Sprite OfflineSprite;

    internal void Init(string title, string description, Constants.NoticeType type)
    {
        TitleTxt.text = title;
        DescriptionTxt.text = description;
        // Everything starts as fully transparent white, so the tween below can raise alpha from 0
        // to 1.
        var color = new Color(1, 1, 1, 0);
        BackgroundImg.color = IconImg.color = color;
        TitleTxt.color = DescriptionTxt.color = color;

        switch (type)
        {
            case Constants.NoticeType.Info:
                IconImg.sprite = InfoSprite;
                break;
            case Constants.NoticeType.Warning:
                IconImg.sprite = WarningSprite;
                break;
            case Constants.NoticeType.Error:
                IconImg.sprite = ErrorSprite;
                break;
            case Constants.NoticeType.Reward:
                IconImg.sprite = RewardSprite;
                break;
            case Constants.NoticeType.Loss:
                IconImg.sprite = LossSprite;
                break;
            case Constants.NoticeType.Online:
                IconImg.sprite = OnlineSprite;
                break;
            case Constants.NoticeType.Offline:
                IconImg.sprite = OfflineSprite;
                break;
            // Unlisted types fall back to the info icon.
            default:
                IconImg.sprite = InfoSprite;
                break;
        }

        gameObject.SetActive(true);

        LeanTween.init();
        LeanTween.value(gameObject, (float value) =>
        {
            var newColor = new Color(1, 1, 1, value);
            BackgroundImg.color = IconImg.color = newColor;
            TitleTxt.color = DescriptionTxt.color = newColor;
        }, 0, 1, 1);
        // Seven seconds is counted from Init, so the one-second fade-in has long finished.
        LeanTween.delayedCall(7, () =>
        {
            Close();
        });
    }

    public void Close()
    {
        LeanTween.value(gameObject, (float value) =>
        {
            // Unity's overloaded null check is true once the object is destroyed, so the tween
            // skips a dead component.
            if (this != null)
            {
                var newColor = new Color(1, 1, 1, value);
                BackgroundImg.color = IconImg.color = newColor;
                TitleTxt.color = DescriptionTxt.color = newColor;
            }
        }, 1, 0, 0.8f);
        // Disposal waits one second, slightly longer than the 0.8-second fade.
        LeanTween.delayedCall(1, () =>
        {
            if (this != null)
            {
                Disposal();
            }
        });
    }
    public void Disposal()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
        UIManager.NoticeWin.RemoveNotice();
    }

}
