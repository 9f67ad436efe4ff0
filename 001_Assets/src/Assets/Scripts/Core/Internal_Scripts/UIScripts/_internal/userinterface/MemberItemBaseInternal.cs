/*
 * Displays one row of a room's member list: the member's picture, name, role label and online
 * marker, plus the moderation and voice buttons that the viewer's role allows for that member.
 * Init must run first, because it stores the room id, the member record and the viewer's role,
 * which every click handler reads. The role-change handlers call UpdateRoomMemberRole; on response
 * code 1 they update the cached role, swap the visible buttons, ask RoomInfoWin to redraw its
 * lists and queue a notification for the member, and on any other code they show a warning popup.
 * Mute toggling writes a per-member room property, and IsVoipMuted reads that same property to
 * choose the starting state.
 */
using System;
using ValviVik.Teldevik.Utility;


[UnityEngine.AddComponentMenu("")]
  class MemberItemBaseInternal : UnityEngine.MonoBehaviour
  {
    // Name variable definition
    public UnityEngine.UI.RawImage HeadImg;
    public SWButtonBaseInternal ItemBtn;
    public UnityEngine.UI.Text NameTxt;
    public UnityEngine.UI.Text RoleTxt;

    public UnityEngine.GameObject OnlineStatusObj;

    public SWButtonBaseInternal DeleteBtn;
    public SWButtonBaseInternal AddAdminBtn;
    public SWButtonBaseInternal RemoveAdminBtn;
    public SWButtonBaseInternal ApproveMemberBtn;
    public SWButtonBaseInternal BlockBtn;

    public SWButtonBaseInternal VoipBtn;
    public UnityEngine.GameObject VoipToggleGO;

    /// <summary>
    /// Set by Init; each click handler does nothing while this is null or its ID is not positive.
    /// </summary>
    private MemberData _member;
    private MemberRole _playerRole;
    private int _roomId;

    private bool _voipMuted = false;

    /// <summary>
    /// In simple mode only the picture and a tooltip holding the member's name are set, and
    /// NameTxt, the role label, the online marker and the action buttons are left as they are.
    /// </summary>
    public void Init(int roomId, ref MemberData member, MemberRole playerRole, bool isOnline = false, bool simple = false)
    {
      _roomId = roomId;
      _member = member;
      _playerRole = playerRole;

      if (!string.IsNullOrEmpty(_member.PictureURL))
      {
        // The texture arrives through the callback, so HeadImg keeps its previous texture until
        // the load completes.
        App.AssetLoader.GetTexture(_member.PictureURL,
          (texture) => {
            HeadImg.texture = texture;
          }, false, true, false);
      }
      else
      {
        HeadImg.texture = App.AssetLoader.LoadTexture("Interface/MissingProfile");
      }

      if (simple)
      {
        ItemBtn.ToolTipText = _member.Name;
      }
      else
      {
        // Every action button is hidden first, so that only the ones switched back on by the role
        // checks below end up visible.
        DeleteBtn.gameObject.SetActive(false);
        AddAdminBtn.gameObject.SetActive(false);
        RemoveAdminBtn.gameObject.SetActive(false);
        ApproveMemberBtn.gameObject.SetActive(false);
        BlockBtn.gameObject.SetActive(false);

        VoipBtn.gameObject.SetActive(false);


        ItemBtn.ToolTipText = Translation.Get("GeneralClickTip");

        NameTxt.text = _member.Name;
        DisplayRole();

        OnlineStatusObj.SetActive(isOnline);

        // Only Owner and Admin viewers get action buttons. For example, an Admin viewing a Normal
        // member sees Delete, Block and Voip, while an Admin viewing another Admin sees only Voip.
        if(_playerRole == MemberRole.Owner || _playerRole == MemberRole.Admin)
        {
          // Comparing against the viewer's own role stops an admin from deleting or blocking
          // another admin, and nobody can delete or block the owner.
          if(member.Role != MemberRole.Owner && member.Role != _playerRole)
          {
            DeleteBtn.gameObject.SetActive(true);
            DeleteBtn.ToolTipText = Translation.Get("ButtonDelete");
            if (member.Role != MemberRole.Blocked)
            {
              BlockBtn.gameObject.SetActive(true);
              BlockBtn.ToolTipText = Translation.Get("RoomTipBlock");
            }
          }
          // Only the owner can promote or demote, and Request or Blocked members get neither
          // button.
          if (_playerRole == MemberRole.Owner)
          {
            if (member.Role == MemberRole.Admin)
            {
              RemoveAdminBtn.gameObject.SetActive(true);
              RemoveAdminBtn.ToolTipText = Translation.Get("RoomTipRemoveAdmin");
            }
            else if (member.Role == MemberRole.Normal)
            {
              AddAdminBtn.gameObject.SetActive(true);
              AddAdminBtn.ToolTipText = Translation.Get("RoomTipAddAdmin");
            }
          }
          if (member.Role == MemberRole.Request)
          {
            ApproveMemberBtn.gameObject.SetActive(true);
            ApproveMemberBtn.ToolTipText = Translation.Get("RoomTipApproveRequest");
          }

          if (member.Role != MemberRole.Blocked && 
              member.Role != MemberRole.Request && 
              member.Role != MemberRole.Owner)
          {
            VoipBtn.gameObject.SetActive(true);
            // A true result means muted, so the toggle object is hidden and the tooltip offers to
            // unmute.
            var state = IsVoipMuted();
            VoipToggleGO.SetActive(!state);
            VoipBtn.ToolTipText = state ? Translation.Get("RoomTipVoipUnMute") : Translation.Get("RoomTipVoipMute");
          }
        }
      }

      gameObject.SetActive(true);
    }

    /// <summary>
    /// The positive-ID check keeps the cast to uint from turning a negative id into a large value.
    /// </summary>
    public void ItemButtonOnClick()
    {
      if (_member != null)
      {
        if (_member.ID > 0)
        {
          UIManager.PlayerWin.Show((uint)_member.ID);
        }
      }
      
    }

    public void DeleteBtnOnClick()
    {
      if (_member != null)
      {
        if (_member.ID > 0)
        {
          UIManager.RoomInfoWin.DeleteMember(_member);
        }
      }
    }

    public void MuteBtnOnClick()
    {
      if (_member != null)
      {
        if (_member.ID > 0)
        {          
          // The value written is 0 while the toggle is shown and 1 while it is hidden. IsVoipMuted
          // reads 1 as unmuted and any other value as muted, so clicking a shown toggle mutes the
          // member.
          UnityEngine.Debug.Log("VOIP MuteBtnOnClick:space.voip.state_" + _member.ID + " value=" + (VoipToggleGO.activeSelf ? 0 : 1));
          NetworkBaseInternal.SetRoomProperty(new VariableHashtable(){{ "space.voip.state_" + _member.ID, VoipToggleGO.activeSelf ? 0 : 1 }});
          // The tooltip is chosen from the state before the flip on the next line, so a shown
          // toggle leads to the unmute tip and is then hidden.
          VoipBtn.ToolTipText = VoipToggleGO.activeSelf ? Translation.Get("RoomTipVoipUnMute") : Translation.Get("RoomTipVoipMute");
          VoipToggleGO.SetActive(!VoipToggleGO.activeSelf);
          // When the row belongs to the local avatar, the voice chat toggle is refreshed so that
          // the local voice state follows the change.
          if(_member.ID == Session.AvatarID)
          {
            VoiceChatToggleBaseInternal.Instance.ProcessUpdate();
          }
        }
      }
    }


    public void AddAdminBtnOnClick()
    {
      if (_member != null)
      {
        if (_member.ID > 0)
        {
          // The button stays disabled until the server replies, and it is re-enabled in the
          // callback whether the call succeeds or fails.
          AddAdminBtn.interactable = false;
          App.AppBootstrap.UpdateRoomMemberRole(_roomId, _member.ID, MemberRole.Admin, ((response) => 
          {
            AddAdminBtn.interactable = true;
            if(response.Code == 1)
            {
              _member.Role = MemberRole.Admin;
              DisplayRole();
              AddAdminBtn.gameObject.SetActive(false);
              RemoveAdminBtn.gameObject.SetActive(true);

              // The admin list is redrawn because this member has just joined it.
              UIManager.RoomInfoWin.DisplayAdmins();
              App.NotificationHandler.AddNotification((uint)_member.ID, NotificationMsgType.RoomAccessChanged, Translation.Get("RoomAdminAdded", UIManager.RoomInfoWin.RoomName), _roomId.ToString());
            }
            else
            {
              App.HintManager.showDefaultPopup(Translation.Get("RoomSettingFailed"), response.Message, Constants.NoticeType.Warning);
            }

          }));
        }
      }

    }

    public void RemoveAdminBtnOnClick()
    {
      if (_member != null)
      {
        if (_member.ID > 0)
        {
          RemoveAdminBtn.interactable = false;
          App.AppBootstrap.UpdateRoomMemberRole(_roomId, _member.ID, MemberRole.Normal, ((response) =>
          {
            RemoveAdminBtn.interactable = true;
            if(response.Code == 1)
            {
              _member.Role = MemberRole.Normal;
              DisplayRole();

              RemoveAdminBtn.gameObject.SetActive(false);
              AddAdminBtn.gameObject.SetActive(true);

              UIManager.RoomInfoWin.DisplayAdmins();
              App.NotificationHandler.AddNotification((uint)_member.ID, NotificationMsgType.RoomAccessChanged, Translation.Get("RoomAdminRemoved", UIManager.RoomInfoWin.RoomName), _roomId.ToString());
            }
            else
            {
              App.HintManager.showDefaultPopup(Translation.Get("RoomSettingFailed"), response.Message, Constants.NoticeType.Warning);
            }

          }));
        }
      }
    }

    public void ApproveMemberBtnOnClick()
    {
      if (_member != null)
      {
        if (_member.ID > 0)
        {
          ApproveMemberBtn.interactable = false;
          // Approving a request uses the same Normal role as removing admin rights. On success the
          // row then offers Add Admin.
          App.AppBootstrap.UpdateRoomMemberRole(_roomId, _member.ID, MemberRole.Normal, ((response) => 
          {
            ApproveMemberBtn.interactable = true;
            if(response.Code == 1)
            {
              _member.Role = MemberRole.Normal;
              DisplayRole();
              ApproveMemberBtn.gameObject.SetActive(false);
              AddAdminBtn.gameObject.SetActive(true);

              UIManager.RoomInfoWin.DisplayMembers();
              App.NotificationHandler.AddNotification((uint)_member.ID, NotificationMsgType.RoomAccessChanged, Translation.Get("RoomAccessApproved", UIManager.RoomInfoWin.RoomName), _roomId.ToString());

            }
            else
            {
              App.HintManager.showDefaultPopup(Translation.Get("RoomSettingFailed"), response.Message, Constants.NoticeType.Warning);
            }
          }));
        }
      }
    }

    public void BlockBtnOnClick()
    {
      if (_member != null)
      {
        if (_member.ID > 0)
        {
          BlockBtn.interactable = false;
          App.AppBootstrap.UpdateRoomMemberRole(_roomId, _member.ID, MemberRole.Blocked, ((response) =>
          {
            BlockBtn.interactable = true;
            if(response.Code == 1)
            {
              // The old role is checked before it is overwritten, so the admin list is redrawn
              // only when an admin was blocked.
              if(_member.Role == MemberRole.Admin)
              {
                UIManager.RoomInfoWin.DisplayAdmins();
              }
              _member.Role = MemberRole.Blocked;
              DisplayRole();
              UIManager.RoomInfoWin.DisplayMembers();
              App.NotificationHandler.AddNotification((uint)_member.ID, NotificationMsgType.RoomAccessBlocked, Translation.Get("RoomAccessBlocked", UIManager.RoomInfoWin.RoomName), _roomId.ToString());

            }
            else
            {
              App.HintManager.showDefaultPopup(Translation.Get("RoomSettingFailed"), response.Message, Constants.NoticeType.Warning);
            }
          }));
        }
      }
    }

    public void Dispose()
    {
      UnityEngine.Object.DestroyObject(gameObject);
    }

    /// <summary>
    /// The text is cleared first, so roles other than Owner and Admin show no label; the colour is
    /// set only for those two roles.
    /// </summary>
    private void DisplayRole()
    {
      RoleTxt.text = "";
      if (_member.Role == MemberRole.Owner)
      {
        RoleTxt.text = "("+Translation.Get("RoomRoleOwner")+")";
        RoleTxt.color = new UnityEngine.Color32(152,67,140,255);
      }
      else if (_member.Role == MemberRole.Admin)
      {
        RoleTxt.text = "("+Translation.Get("RoomRoleAdmin")+")";
        RoleTxt.color = new UnityEngine.Color32(36,101,143,255);
      }
    }

    /// <summary>
    /// A room-wide voice setting of 0 mutes everyone, and 1 mutes everyone except the owner. A
    /// per-member room property, when present, overrides this: 1 means unmuted and any other value
    /// muted. For example, with a setting of 1, a Normal member whose property is 1 starts unmuted.
    /// </summary>
    private bool IsVoipMuted()
    {
      bool state = false;//mute on true
      // check if the whole room is globally muted at the moment
      if(App.WorldManager.GetVoip() == 0 || 
         (App.WorldManager.GetVoip() == 1 && _member.Role != MemberRole.Owner))
      {
        state = true;
      }

      // check if this person has been muted individually in this room
      string key = "space.voip.state_" + _member.ID;
      if(NetworkBaseInternal.RoomProperties.ContainsKey(key))
      {
        state = ((int)NetworkBaseInternal.RoomProperties[key] == 1) ? false : true;
      }
      return state;
    }
  }
