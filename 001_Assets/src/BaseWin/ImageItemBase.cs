/*
 * Shows one user image as a thumbnail tile. Show stores the UserImage, loads its thumbnail
 * asynchronously and fits it inside the RawImage's rect, then reveals the tile and its comment
 * count. The selection toggle appears only when the player window shows the user's own profile.
 * SetCommentsNumber updates the stored count and its label, and OnClick passes the image info and
 * the loaded thumbnail to the album panel's detail view.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using App;

#pragma warning disable 109

[AddComponentMenu("")]
public class ImageItemBaseInternal : MonoBehaviour
{
    #region Object Links
    public RawImage ThumbImage;
    public Toggle SelectedToggle;
    public Text CommentsNumberTxt;
    #endregion

    public UserImage ImageInfo;

    public void Dispose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns false without touching the tile when Thumburl is null or empty. Otherwise it returns
    /// true at once, before the texture callback has run.
    /// </summary>
    public bool Show(UserImage userImage)
    {
        bool isShown = false;

        ImageInfo = userImage;
        if (!string.IsNullOrEmpty(ImageInfo.Thumburl))
        {
            AssetLoader.GetTextureFromUrl(ImageInfo.Thumburl, (texture) => {
                float scaleFactor = 1f;
                // The image only shrinks and is never enlarged: a 400x200 texture in a 100x100
                // rect gives min(100/400, 100/200) = 0.25, so it is drawn at 100x50.
                if (texture.width > ThumbImage.rectTransform.rect.width || texture.height > ThumbImage.rectTransform.rect.height)
                {
                    scaleFactor = Mathf.Min(ThumbImage.rectTransform.rect.width / texture.width, ThumbImage.rectTransform.rect.height / texture.height);
                }

                // The scale is relative to the rect, so the 100x50 example gives localScale (1,
                // 0.5, 1). A texture smaller than the rect keeps its pixel size as a fraction of
                // the rect.
                ThumbImage.rectTransform.localScale = new Vector3(texture.width * scaleFactor / ThumbImage.rectTransform.rect.width, texture.height * scaleFactor / ThumbImage.rectTransform.rect.height, 1f);
                ThumbImage.texture = texture;
            }, false, true, false);

            isShown = true;
            gameObject.SetActive(true);

            if (CommentsNumberTxt != null)
            {
                CommentsNumberTxt.text = "(" + userImage.CommentsNumber.ToString() + ")";
            }

            if (SelectedToggle != null)
            {
                SelectedToggle.gameObject.SetActive(UIManager.PlayerWin.IsSelf);
            }
        }

        return isShown;
    }

    public void SetCommentsNumber (int number)
    {
        ImageInfo.CommentsNumber = number;
        if (CommentsNumberTxt != null)
        {
            CommentsNumberTxt.text = "(" + ImageInfo.CommentsNumber.ToString() + ")";
        }
    }

    public void OnClick()
    {
        UIManager.PlayerWin.AlbumPanel.ShowImageDetail(ImageInfo, (Texture2D)ThumbImage.texture);
    }
}
