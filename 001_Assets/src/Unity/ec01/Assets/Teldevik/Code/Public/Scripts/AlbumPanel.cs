/*
 * Shows a user's image album as a paged grid, with a detail view that has a horizontal strip of
 * the same images, a large preview and a paged comment thread. Show loads the first page of images
 * and ImageOnLoad appends each page; scrolling near an end asks for the next page, using the
 * current item count as the offset. Opening an image in ShowImageDetail syncs the strip, shows a
 * thumbnail and then the downloaded texture, and loads or reuses that image's comments. The
 * loading and all-loaded flags gate each paged request so only one is in flight. Callbacks check
 * that the detail image has not changed before touching the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using ValviVik.Teldevik;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class AlbumPanelBaseInternal : MonoBehaviour
{

    /// <summary>
    /// Number of comments asked for per request; a reply shorter than this marks the thread as
    /// fully loaded.
    /// </summary>
    const int _commentPageSize = 20;

    /// <summary>
    /// Number of images asked for per request; a page shorter than this marks the album as fully
    /// loaded.
    /// </summary>
    const int _imagePageSize = 12;

    public GameObject ImageItemOriginalObj;


    public Scrollbar AlbumScrollbar;

    public RectTransform AlbumGridGroupRect;

    public GridLayoutGroup AlbumGridGroup;

    public RectTransform AlbumMaskRect;


    public GameObject ImageDetailObj;

    public GameObject ImageItemOnDetailOriginalObj;

    public Scrollbar ImageDetailScrollbar;

    public RectTransform ImageDetailGridGroupRect;

    public GridLayoutGroup ImageDetailGridGroup;

    public Image BackgroundImg;

    public RawImage BigImage;

    public Text TitleTxt;

    public Scrollbar CommentsScrollbar;

    public RectTransform CommentsGridGroupRect;

    public GridLayoutGroup CommentsGridGroup;

    public GameObject CommentItemOriginalObj;

    public Text CommentReplyTxt;

    public InputField CommentInput;

    public Button SendBtn;

    private List<CommentItemBaseInternal> _commentList = new List<CommentItemBaseInternal>();

    /// <summary>
    /// User the next comment is addressed to; 0 means no reply target, so SendBtnOnClick falls back
    /// to the album owner.
    /// </summary>
    private uint _replyToUserId;

    private bool _isCommentsLoading;

    private bool _isCommentsAllLoaded;


    private List<ImageItemBaseInternal> _imageList = new List<ImageItemBaseInternal>();

    private List<ImageItemBaseInternal> _imageListOnDetail = new List<ImageItemBaseInternal>();

    /// <summary>
    /// Image currently shown in the detail view; async callbacks compare against it to drop stale
    /// responses.
    /// </summary>
    private UserImage _currentUserImageOnDetail;

    /// <summary>
    /// Owner of the loaded album; Show reloads only when this differs from the requested id, so
    /// setting it to 0 forces a reload.
    /// </summary>
    private uint _userId;

    /// <summary>
    /// The flag pairs below keep scroll events from issuing overlapping page requests, or any
    /// request once a short or empty page has arrived.
    /// </summary>
    private bool _isLoading;

    private bool _isAllLoaded;


    /// <summary>
    /// Asking again for the album already loaded does nothing, so the grid keeps its pages; a new
    /// user clears both grids and requests the first page from offset 0.
    /// </summary>
    public void Show(uint userId)
    {
        if (_userId != userId)
        {
            ClearImageList();

            _userId = userId;
            _isLoading = true;
            _isAllLoaded = false;

            AppBootstrap.GetUserImages((list) =>
            {
                ImageOnLoad(list);
            }, userId, 0, _imagePageSize);
        }
    }

    /// <summary>
    /// Appends one page of images to the main grid, skipping ids already present. An item is kept
    /// only when its Show returns true. An empty page ends paging at once.
    /// </summary>
    public void ImageOnLoad(UserImageList list)
    {
        if (list.UserImages == null || list.UserImages.Length == 0)
        {
            _isAllLoaded = true;
            _isLoading = false;
            return;
        }
        for (int i = 0; i < list.UserImages.Length; i++)
        {
            if (IndexInList(list.UserImages[i].Id, _imageList) < 0)
            {
                GameObject itemClone = Instantiate(ImageItemOriginalObj);
                itemClone.transform.SetParent(ImageItemOriginalObj.transform.parent, false);

                ImageItemBaseInternal itemBase = itemClone.GetComponent<ImageItemBaseInternal>();
                if (itemBase != null)
                {
                    if (itemBase.Show(list.UserImages[i]))
                    {
                        _imageList.Add(itemBase);
                    }
                }
            }
        }
        // Rows use integer division plus one: with constraintCount 4 and 10 images, 10/4+1 = 3
        // rows, so a 100-high cell gives 300. The height never drops below the mask, so a short
        // album still fills the view.
        float imageListHeight = AlbumGridGroup.cellSize.y * (_imageList.Count / AlbumGridGroup.constraintCount + 1);
        if (imageListHeight < AlbumMaskRect.rect.height)
        {
            imageListHeight = AlbumMaskRect.rect.height;
        }
        AlbumGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imageListHeight);

        // The detail strip mirrors the main grid only while it is open; otherwise it is filled
        // when the detail view opens.
        if (ImageDetailObj.activeSelf)
        {
            SyncImageList();
        }

        if (list.UserImages.Length < _imagePageSize)
        {
            _isAllLoaded = true;
        }
        _isLoading = false;
    }

    /// <summary>
    /// Joins the ids of all toggled images into a comma-separated string such as "5,9,12". With
    /// nothing selected it shows a notice instead of asking for confirmation.
    /// </summary>
    public void DeleteBtnOnClick()
    {
        string imagelist = "";
        for (int i = 0; i < _imageList.Count; i++)
        {
            if (_imageList[i].SelectedToggle.isOn)
            {
                if (imagelist == "")
                {
                    imagelist = _imageList[i].ImageInfo.Id.ToString();
                }
                else
                {
                    imagelist += ("," + _imageList[i].ImageInfo.Id.ToString());
                }
            }
        }
        if (imagelist == "")
        {
            HintManager.ShowNotice(
                Translation.Get("ProfileAlbumDeleteFailed"),
                Translation.Get("ProfileAlbumDeleteFailedReason"),
                Constants.NoticeType.Info);
            return;
        }

        // Deletion runs only after the confirm dialog's accept callback. On success, _userId is
        // reset to 0 so Show reloads the signed-in user's album instead of returning early, and
        // the detail view is closed.
        ConfirmWinBaseInternal.Instance.Show(() =>
        {
            AppBootstrap.DeleteImages(imagelist,
                (response) =>
                {
                    if (response.Code == Constants.CommonResponseCodes.Succeed)
                    {
                        ClearImageList();
                        _userId = 0;
                        Show(Session.AvatarID);
                        ImageDetailObj.SetActive(false);
                    }
                    else
                    {
                        HintManager.ShowNotice(
                            Translation.Get("ProfileAlbumDeleteFailed"),
                            response.Message,
                            Constants.NoticeType.Error);
                    }
                });
        }, null, Translation.Get("ConfirmWinTitle"), Translation.Get("ProfileAlbumDeleteConfirm"));

    }

    public void ScrollbarValueOnChange()
    {
        Debug.Log("AlbumScrollbar ScrollbarValueOnChange: " + AlbumScrollbar.value);
        Debug.Log("ImageDetailScrollbar ScrollbarValueOnChange: " + ImageDetailScrollbar.value);

        // No new request is made while one is in flight or after a short page has marked the end.
        if (_isLoading)
        {
            return;
        }
        if (_isAllLoaded)
        {
            return;
        }

        // The album scrollbar below 0.01 or the detail strip scrollbar above 0.99 loads the next
        // page, using the count already loaded as the offset.
        if (AlbumScrollbar.value < 0.01 || ImageDetailScrollbar.value > 0.99)
        {
            _isLoading = true;
            AppBootstrap.GetUserImages((list) =>
            {
                ImageOnLoad(list);
            }, _userId, _imageList.Count, _imagePageSize);
        }
    }

    /// <summary>
    /// Loads the next page of comments for the current detail image, using the number already
    /// displayed as the offset.
    /// </summary>
    public void CommentScrollbarValueOnChange()
    {
        if (_isCommentsLoading)
        {
            return;
        }
        if (_isCommentsAllLoaded)
        {
            return;
        }
        if (CommentsScrollbar.value < 0.01)
        {
            _isCommentsLoading = true;
            // The image is captured here so a response that arrives after the user has switched
            // images is dropped instead of being appended to the wrong thread.
            UserImage userImage = _currentUserImageOnDetail;
            AppBootstrap.GetUserImageComments(
                _currentUserImageOnDetail.Id, _commentPageSize, _commentList.Count,
                (ImageCommentList list) =>
                {
                    if (_currentUserImageOnDetail == userImage)
                    {
                        CommentsOnLoad(list);
                    }
                }
              );
        }
    }

    /// <summary>
    /// The first open activates the panel, syncs the strip and positions its scrollbar at the
    /// image's share of the list: index 3 of 12 gives 0.25. Re-selecting the same image returns
    /// early, so its comments and reply target are kept.
    /// </summary>
    public void ShowImageDetail(UserImage userImage, Texture2D thumbTexture)
    {
        if (!ImageDetailObj.activeSelf)
        {
            ImageDetailObj.SetActive(true);
            SyncImageList();
            ImageDetailScrollbar.value = (float)IndexInList(userImage.Id, _imageListOnDetail) / (float)_imageListOnDetail.Count;
        }

        if (_currentUserImageOnDetail == userImage)
        {
            return;
        }
        _currentUserImageOnDetail = userImage;

        // The thumbnail is fitted inside the preview rect at once. For a 400x300 rect and an
        // 800x400 thumb, scale = min(0.5, 0.75) = 0.5, so localScale = (400/400, 200/300) = (1,
        // 0.67).
        if (thumbTexture != null)
        {
            float scaleFactor = 1;
            scaleFactor = Mathf.Min(BigImage.rectTransform.rect.width / thumbTexture.width, BigImage.rectTransform.rect.height / thumbTexture.height);
            BigImage.transform.localScale = new Vector3((thumbTexture.width * scaleFactor) / BigImage.rectTransform.rect.width, (thumbTexture.height * scaleFactor) / (BigImage.rectTransform.rect.height), 1);
            BigImage.texture = thumbTexture;
        }
        if (!string.IsNullOrEmpty(userImage.Url))
        {
            // The full texture replaces the thumbnail when it arrives, unless another image was
            // opened meanwhile. It is only scaled down: a 200x100 texture in a 400x300 rect keeps
            // factor 1, giving localScale (0.5, 0.33).
            AssetLoader.DownloadTexture(userImage.Url, texture =>
            {
                if (_currentUserImageOnDetail != userImage)
                {
                    return;
                }
                float scaleFactor = 1;
                if (texture.width > BigImage.rectTransform.rect.width ||
                    texture.height > BigImage.rectTransform.rect.height)
                {
                    scaleFactor = Mathf.Min(BigImage.rectTransform.rect.width / texture.width, BigImage.rectTransform.rect.height / texture.height);
                }
                BigImage.transform.localScale = new Vector3((texture.width * scaleFactor) / BigImage.rectTransform.rect.width, (texture.height * scaleFactor) / (BigImage.rectTransform.rect.height), 1);
                BigImage.texture = texture;
            }, false, true, false);
        }
        ClearCommentList();
        TitleTxt.text = userImage.Name;
        _replyToUserId = 0;
        CommentReplyTxt.text = " ";
        _isCommentsAllLoaded = false;
        _isCommentsLoading = false;

        // Comments cached on the image by earlier loads are shown without a request. The
        // all-loaded flag was just cleared, so scrolling can still fetch further pages after the
        // cached ones.
        if (userImage.CommentsNumber > 0)
        {
            if (userImage.Comments != null)
            {
                DisplayCommentList(userImage.Comments);
            }
            else
            {
                _isCommentsLoading = true;
                AppBootstrap.GetUserImageComments(
                    userImage.Id, _commentPageSize, 0,
                    (ImageCommentList list) =>
                    {
                        if (_currentUserImageOnDetail == userImage)
                        {
                            CommentsOnLoad(list);
                        }
                    }
                );
            }
        }
        else
        {
            // An image with no comments hides the comment scrollbar, and no request is made.
            CommentsScrollbar.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Appends the new page to the image's cached Comments as well as to the UI, so reopening this
    /// image later shows them without another request. An empty page ends paging.
    /// </summary>
    public void CommentsOnLoad(ImageCommentList list)
    {
        if (list.Comments == null || list.Comments.Length == 0)
        {
            _isCommentsAllLoaded = true;
            _isCommentsLoading = false;
            return;
        }

        _currentUserImageOnDetail.Comments = (_currentUserImageOnDetail.Comments ?? new MailMessage[0]).Concat(list.Comments).ToArray();
        DisplayCommentList(list.Comments);

        if (list.Comments.Length < _commentPageSize)
        {
            _isCommentsAllLoaded = true;
        }
        _isCommentsLoading = false;
    }

    /// <summary>
    /// Reports the detail background's screen area so the cursor there counts as over the UI. The y
    /// value is flipped with Screen.height because GUI coordinates start at the top-left, while the
    /// rect position is in screen space starting at the bottom-left.
    /// </summary>
    void OnGUI()
    {
        if (!ImageDetailObj.activeSelf)
        {
            return;
        }
        Rect mergedRects = new Rect(BackgroundImg.rectTransform.position.x, Screen.height - BackgroundImg.rectTransform.position.y, BackgroundImg.rectTransform.rect.width, BackgroundImg.rectTransform.rect.height);
        UIBaseInternal.MarkCursorAsInUI(mergedRects);
    }

    public void ImageDetailCloseBtnOnClick()
    {
        ImageDetailObj.SetActive(false);
    }

    /// <summary>
    /// The button stays disabled until the server replies, so a second click cannot resend the same
    /// text. A reply target of 0 or the signed-in user sends to the album owner,
    /// UIManager.PlayerWin.PlayerId.
    /// </summary>
    public void SendBtnOnClick()
    {
        CommentInput.text = CommentInput.text.Trim();
        if (!String.IsNullOrEmpty(CommentInput.text))
        {
            SendBtn.interactable = false;
            uint sendToUserId;
            if (_replyToUserId > 0 && _replyToUserId != Session.AvatarID)
            {
                sendToUserId = _replyToUserId;
            }
            else
            {
                sendToUserId = UIManager.PlayerWin.PlayerId;
            }

            AppBootstrap.SendImageComment(
                    sendToUserId, CommentInput.text, _currentUserImageOnDetail.Id,
                    (GenericResponse response) =>
                    {
                        // Code 1 is treated as success here. The first comment page is then
                        // fetched again and replaces the list, and the local comment count is
                        // raised by one and pushed to both grids.
                        if (response.Code == 1)
                        {
                            AppBootstrap.GetUserImageComments(
                                _currentUserImageOnDetail.Id, _commentPageSize, 0,
                                (ImageCommentList list) =>
                                {
                                    ClearCommentList();
                                    _currentUserImageOnDetail.Comments = list.Comments;
                                    DisplayCommentList(_currentUserImageOnDetail.Comments);
                                    _currentUserImageOnDetail.CommentsNumber++;
                                    UpdateCommentsNumber(_currentUserImageOnDetail.Id, _currentUserImageOnDetail.CommentsNumber);
                                }
                            );
                            // Clears the reply target and the input once the send has succeeded.
                            ReplyComment(0, "");
                            CommentInput.text = "";
                        }
                        else
                        {
                            HintManager.ShowNotice(
                                Translation.Get("CommentSendFailed"),
                                response.Message,
                                Constants.NoticeType.Error);
                        }
                        SendBtn.interactable = true;
                    });
        }
    }

    /// <summary>
    /// Choosing to reply to oneself clears the target, and an empty name leaves the reply label
    /// blank; otherwise it reads the translated reply word, a space, the name and a colon.
    /// </summary>
    public void ReplyComment(uint userId, string userName)
    {
        if (userId == Session.AvatarID)
        {
            userId = 0;
            userName = "";
        }
        _replyToUserId = userId;
        CommentReplyTxt.text = userName == "" ? "" : Translation.Get("ButtonReply") + " " + userName + ":";
    }

    /// <summary>
    /// On success the first comment page is reloaded and replaces the list, with a null result
    /// treated as empty, and the comment count shown on both grids is lowered by one.
    /// </summary>
    public void DeleteComment(int commentid)
    {
        AppBootstrap.DeleteOneComment(
                    (GenericResponse response) =>
                    {
                        if (response.Code == 1)
                        {
                            AppBootstrap.GetUserImageComments(
                                _currentUserImageOnDetail.Id, _commentPageSize, 0,
                                (ImageCommentList list) =>
                                {
                                    ClearCommentList();
                                    _currentUserImageOnDetail.Comments = list.Comments ?? new MailMessage[0];
                                    DisplayCommentList(_currentUserImageOnDetail.Comments);
                                    _currentUserImageOnDetail.CommentsNumber--;
                                    UpdateCommentsNumber(_currentUserImageOnDetail.Id, _currentUserImageOnDetail.CommentsNumber);
                                }
                            );
                        }
                        else
                        {
                            HintManager.ShowNotice(
                                Translation.Get("DeletefCommentFailed"),
                                response.Message,
                                Constants.NoticeType.Error);
                        }
                    }
            , commentid, _currentUserImageOnDetail.Id);

    }

    /// <summary>
    /// Disposes each comment item before dropping the references.
    /// </summary>
    private void ClearCommentList()
    {
        for (int i = 0; i < _commentList.Count; i++)
        {
            _commentList[i].Dispose();
        }
        _commentList.Clear();
    }


    /// <summary>
    /// Clones the comment template under the template's own parent for each message and then
    /// resizes the grid. Clones without the item component are left in place but not tracked.
    /// </summary>
    private void DisplayCommentList(MailMessage[] comments)
    {
        for (int i = 0; i < comments.Length; i++)
        {
            GameObject itemClone = Instantiate(CommentItemOriginalObj);
            itemClone.transform.SetParent(CommentItemOriginalObj.transform.parent, false);

            CommentItemBaseInternal itemBase = itemClone.GetComponent<CommentItemBaseInternal>();
            if (itemBase != null)
            {
                itemBase.Show(comments[i]);
                _commentList.Add(itemBase);
            }
        }
        SetCommentsGridSize();
    }


    /// <summary>
    /// The height is one cell per comment, so 5 comments with 80-high cells give 400. The scrollbar
    /// is shown only when at least one comment is listed.
    /// </summary>
    private void SetCommentsGridSize()
    {
        CommentsGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, CommentsGridGroup.cellSize.y * _commentList.Count);
        CommentsScrollbar.gameObject.SetActive(_commentList.Count > 0);
    }

    /// <summary>
    /// Copies into the detail strip any main-grid image it lacks, matched by id. It runs only when
    /// the main grid is longer, then widens the strip to one cell width per item.
    /// </summary>
    private void SyncImageList()
    {
        if (_imageList.Count > _imageListOnDetail.Count)
        {
            for (int i = 0; i < _imageList.Count; i++)
            {
                if (IndexInList(_imageList[i].ImageInfo.Id, _imageListOnDetail) < 0)
                {
                    GameObject itemClone = Instantiate(ImageItemOnDetailOriginalObj);
                    itemClone.transform.SetParent(ImageItemOnDetailOriginalObj.transform.parent, false);

                    ImageItemBaseInternal itemBase = itemClone.GetComponent<ImageItemBaseInternal>();
                    if (itemBase != null)
                    {
                        if (itemBase.Show(_imageList[i].ImageInfo))
                        {
                            _imageListOnDetail.Add(itemBase);
                        }
                    }
                }
            }
            ImageDetailGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ImageDetailGridGroup.cellSize.x * _imageListOnDetail.Count);
        }
    }

    /// <summary>
    /// Linear search by image id, returning the first matching position or -1 when it is absent.
    /// </summary>
    private int IndexInList(int id, List<ImageItemBaseInternal> list)
    {
        int imageListIndex = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (id == list[i].ImageInfo.Id)
            {
                imageListIndex = i;
                break;
            }
        }
        return imageListIndex;
    }

    /// <summary>
    /// Keeps the comment count badge the same in both the main grid and the detail strip, in
    /// whichever lists hold the image.
    /// </summary>
    private void UpdateCommentsNumber(int imageid, int number)
    {
        int imageListIndex = IndexInList(imageid, _imageList);
        if (imageListIndex >= 0)
        {
            _imageList[imageListIndex].SetCommentsNumber(number);
        }
        imageListIndex = IndexInList(imageid, _imageListOnDetail);
        if (imageListIndex >= 0)
        {
            _imageListOnDetail[imageListIndex].SetCommentsNumber(number);
        }
    }

    /// <summary>
    /// Disposes the items in both grids and empties both lists, so the next Show or SyncImageList
    /// starts from nothing.
    /// </summary>
    private void ClearImageList()
    {
        for (int i = 0; i < _imageList.Count; i++)
        {
            _imageList[i].Dispose();
        }
        _imageList.Clear();

        for (int i = 0; i < _imageListOnDetail.Count; i++)
        {
            _imageListOnDetail[i].Dispose();
        }
        _imageListOnDetail.Clear();
    }
}
