/*
 * Runs a shared jukebox top bar: it holds every player's queue as sent over the network, tracks
 * whose turn it is, plays that player's first track and fills the now-playing and up-next labels.
 * The local user's playlist loads once per region through StartJukebox and OnLoadPlaylist. Only
 * two tracks from it, starting at _myPlayIndex, are ever sent, and a non-forced send goes out only
 * when those tracks differ from the last one sent. The music library window edits the local
 * playlist and returns it through UpdateMyPlaylist. Turn changes drop the finished track from the
 * previous player's list, and when that player is the local user, the next pair is sent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ValviVik.Teldevik.Utility;
using System;


[AddComponentMenu("")]
public class JukeboxWinBaseInternal : MonoBehaviour {
	public RectTransform JukeboxWinRect;
	public GameObject TopbarObj;
	public MusicLibWinBaseInternal MusicLibWin;
	
	public SWButtonBaseInternal JukeboxBtn;
	
	public Text WaitingSongNameTxt;
	public Text WaitingBrandNameTxt;
	public Text WaitingUserNameTxt;
	
	public Text PlayingSongNameTxt;
	public Text PlayingBrandNameTxt;
	public Button PlayingBrandBtn;
	public Text PlayingUserNameTxt;
	
	public Text VoteUpTxt;
	public Text VoteDownTxt;
	
	public SWButtonBaseInternal ArrowBtn;
	public SWButtonBaseInternal MusicBtn;
	public SWButtonBaseInternal WaitingBtn;
	
	public GameObject WaitingListObj;
	public GameObject OriginalMusicObj;
		
	
	public string MusicCategory;
	
	/// <summary>
	/// Every player's queue, in turn order. For other players this often holds only the upcoming
	/// tracks.
	/// </summary>
	private JukeboxPlayerLists _playerLists;
	private PlayerPlaylist _myPlaylist;
	private PlayerPlaylist _sentPlaylist;
	
	/// <summary>
	/// Index into _playerLists of the player whose track is playing.
	/// </summary>
	private int _playingIndex = 0;
	/// <summary>
	/// Id of the current play, used for votes and to detect a new track. 0 means nothing has played
	/// yet.
	/// </summary>
	private int _playingHistoryId = 0;
	
	/// <summary>
	/// Position in the local playlist of the track sent first. It advances after each of the user's
	/// turns.
	/// </summary>
	private int _myPlayIndex = 0;
	
	private readonly List<MusicItemBaseInternal> _musicItemList = new List<MusicItemBaseInternal>();
	
	/// <summary>
	/// Starts true, so nothing plays and Init keeps the bar hidden until Show enables it.
	/// </summary>
	private bool _disabled = true;
	/// <summary>
	/// Region the local playlist was loaded for. -1 forces a reload, and sends are refused while it
	/// differs from the current region.
	/// </summary>
	private int _lastRegionStarted = -1;

	
	public void Init() {
		this.gameObject.SetActive(!_disabled && !App.PlatformChecks.IsFeatureLocked());
		WaitingListObj.SetActive(false);
		MusicLibWin.Hide();
	}
	
	public void Show(string musicCategory) {
		// The first Show after a Hide sets the category, starts any known track and loads the
		// local playlist. PlayMusic runs only because _disabled was cleared first.
		if (_disabled) {
			_disabled = false;
			MusicCategory = musicCategory;
			PlayMusic();
			StartJukebox();
		}
		
		// show waiting button when there are more than one people in the queue
		WaitingBtn.gameObject.SetActive(_playerLists != null && _playerLists.Count > 1);
		
		this.gameObject.SetActive(true);
	}
	
	public void Hide() {
		_disabled = true;
		this.gameObject.SetActive(false);
		
		// Clearing these makes the next Show reload the playlist and blocks sends until then.
		_myPlaylist = null;
		_lastRegionStarted = -1;
	}
	
	public bool IsInMyPlaylist(int playId) {
		bool ret = false;
		if (_myPlaylist != null) {
			if (_myPlaylist.PlayInfoArray != null && _myPlaylist.PlayInfoArray.Length > 0) {
				// A playId of zero or less asks whether the list holds any track at all.
				if (playId > 0) {
					foreach (PlayInfo info in _myPlaylist.PlayInfoArray) {
						if (info.Id == playId) {
							ret = true;
							break;
						}
					}
				} else {
					ret = true;
				}
			}
		}
		return ret;
	}
	
	public int NumberInMyPlaylist() {
		int ret = 0;
		if (_myPlaylist != null) {
			if (_myPlaylist.PlayInfoArray != null) {
				ret = _myPlaylist.PlayInfoArray.Length;
			}
		}
		return ret;
	}

	
	// called after user adds/deletes musics to/from his/her queue
	public void UpdateMyPlaylist(PlayerPlaylist playlist, int myPlayIndex) {
		_myPlaylist = playlist;
		_myPlayIndex = myPlayIndex;
		SendPlaylist(false);
	}
	
	// Run after login success and got all players' queue data
	public void UpdateAllPlaylists(int playingIndex, int playingHistoryId, int voteUp, int voteDown, JukeboxPlayerLists lists) {
		Debug.Log("UpdateAllPlaylists length: " + lists.Count + "playingHistoryId:" + playingHistoryId);
		
		int old_playingIndex = _playingIndex;
		
		_playerLists = lists;
		_playingIndex = playingIndex;
		
		VoteUpTxt.text = "(" + voteUp + ")";
		VoteDownTxt.text = "(" + voteDown + ")";
				
		// A new history id means a new track started. If the turn also moved, the previous
		// player's finished track is removed; for example, [A,B,C] becomes [B,C].
		if (playingHistoryId > 0) {			
			if (_playingHistoryId != playingHistoryId) {
				_playingHistoryId = playingHistoryId;
				PlayMusic();
				
				if (old_playingIndex != _playingIndex && old_playingIndex < _playerLists.Count) {
					_playerLists[old_playingIndex].PlayInfoArray = RemoveTopFromPlaylist(_playerLists[old_playingIndex]);
				}
			}
		}

		UpdateTopPanel();
	}
	
	// called when one player update his/her queue
	public void UpdateOnePlaylist(PlayerPlaylist playlist) {		
		Debug.Log("UpdateOnePlaylist length: " + playlist.PlayInfoArray.Length);
		
		for(int i = 0; i < _playerLists.Count; i++) {
			if (_playerLists[i].PlayerId == playlist.PlayerId) {
				// When a waiting player has three or more tracks, only the incoming second and
				// third are stored.
				if (i != _playingIndex && playlist.PlayInfoArray.Length >= 3) {
					// we DO NOT need that updated playlist, simply update first two items
					PlayInfo[] tmp = new PlayInfo[2];
					tmp[0] = playlist.PlayInfoArray[1];
					tmp[1] = playlist.PlayInfoArray[2];
					
					_playerLists[i].PlayInfoArray = tmp;
				} else {
					// check if it was removed while it's playing
					bool needReplay =  i == _playingIndex && playlist.PlayInfoArray.Length > 0 && (_playerLists[i].PlayInfoArray.Length == 0 || _playerLists[i].PlayInfoArray[0].Id != playlist.PlayInfoArray[0].Id);
										
					_playerLists[i].PlayInfoArray = playlist.PlayInfoArray;
					
					if (needReplay)
						PlayMusic();
				}
			}
		}
		
		UpdateTopPanel();
	}
	
	// called when one player is about to play, just send the information to all other players
	public void UpdateCurrentPlaying(int playingIndex, int playingHistoryId, int voteUp, int voteDown) {
		Debug.Log("UpdateCurrentPlaying playingIndex: " + playingIndex + " playingHistoryId:" + playingHistoryId);
		
		int old_playingIndex = _playingIndex;
		_playingIndex = playingIndex;
		
		VoteUpTxt.text = "(" + voteUp + ")";
		VoteDownTxt.text = "(" + voteDown + ")";
		
		if (playingHistoryId > 0) {			
			if (_playingHistoryId != playingHistoryId) {
				// The finished track is dropped only if a previous play existed; a history id of 0
				// means nothing had played.
				if (_playingHistoryId > 0) {
					_playerLists[old_playingIndex].PlayInfoArray = RemoveTopFromPlaylist(_playerLists[old_playingIndex]);
				}
				
				_playingHistoryId = playingHistoryId;
				PlayMusic();
			}
		}
		
		UpdateTopPanel();
	}
	
	// hide top bar event listener
	public void HideTopBar() {
		ArrowBtn_OnClick();
	}
	
	public void ArrowBtn_OnClick() {
		TopbarObj.SetActive(false);
		JukeboxBtn.gameObject.SetActive(true);
	}
	
	public void JukeboxBtn_OnClick() {
		TopbarObj.SetActive(true);
		JukeboxBtn.gameObject.SetActive(false);
	}
	
	public void MusicBtn_OnClick() {
		if (MusicLibWin.gameObject.activeSelf) {		
			MusicLibWin.Hide();
		} else {		
			MusicLibWin.Show(_myPlaylist, _myPlayIndex);
		}
	}
	
	public void WaitingBtn_OnClick() {
		if (WaitingListObj.activeSelf) {
			WaitingListObj.SetActive(false);
		} else {
			WaitingListObj.SetActive(true);
			DisplayWaitingList();
		}
	}

	public void VoteUpBtn_OnClick() {
		Vote(1);
	}
	
	public void VoteUpDown_OnClick() {
		Vote(-1);
	}
	
	void Vote(int voteType) {
		// Votes are sent live and recorded, and only while a play is known.
		if (_playingHistoryId > 0) {
			NetworkBaseInternal.SendJukeboxVote(_playingHistoryId, voteType);
			App.AppBootstrap.RecordJukeboxVote(_playingHistoryId, voteType, null);
		}
	}
	
	// after playing finished
	private PlayInfo[] RemoveTopFromPlaylist(PlayerPlaylist playlist) {
		PlayInfo[] newInfo = playlist.PlayInfoArray;
		// A single-track list stays as it is, so that track remains at the top.
		if (playlist.PlayInfoArray.Length > 1) {
			// if there are more than one music in the queue, remove the top
			newInfo = new PlayInfo[playlist.PlayInfoArray.Length - 1];
			for (int i = 0; i < newInfo.Length; i++) {
				newInfo[i] = playlist.PlayInfoArray[i+1];
			}
		}
		
		// When the local user's turn has ended, the user moves on to the next track. For example,
		// with 3 tracks at index 2 the index becomes 3, and SendPlaylist wraps it to 0.
		if (playlist.PlayerId == (long)Session.AvatarID) {
			_myPlayIndex++;
			SendPlaylist(true);
		}
		
		Debug.Log("RemoveTopFromPlaylist _myPlayIndex: " + _myPlayIndex);
		
		return newInfo;
	}

	private void PlayMusic(float offset = 0f) {
		if (!_disabled) {
			if (_playerLists != null) {
				if (_playerLists.Count > 0) {
					
					// An out-of-range turn index is reset to the first player instead of failing.
					if (_playingIndex >= _playerLists.Count || _playingIndex < 0) {
						Debug.LogError("JukeboxWin - PlayMusic - the current playing index is out of range, reset it to 0.  PlayingIndex:" + _playingIndex);
						_playingIndex = 0;
					}
					
					if (_playerLists[_playingIndex].PlayInfoArray.Length > 0)
						JukeboxMusicPlayerBaseInternal.Instance.Play(_playerLists[_playingIndex].PlayInfoArray[0].Path, offset);
				}
			}
		}
	}
	
	private void UpdateTopPanel() {
		if (_playerLists.Count > 0) {
			if (_playingIndex >= _playerLists.Count || _playingIndex < 0) {
				Debug.LogError("JukeboxWin - UpdateTopPanel - the current playing index is out of range, reset it to 0.  PlayingIndex:" + _playingIndex);
				_playingIndex = 0;
			}
			
			PlayingSongNameTxt.text = _playerLists[_playingIndex].PlayInfoArray.Length > 0 ? _playerLists[_playingIndex].PlayInfoArray[0].Name : Translation.Get("JukeboxNoTrack");
			PlayingBrandNameTxt.color = Color.white;
			PlayingBrandNameTxt.text = _playerLists[_playingIndex].PlayInfoArray.Length > 0 ? _playerLists[_playingIndex].PlayInfoArray[0].Brand : "";
			PlayingUserNameTxt.text = _playerLists[_playingIndex].PlayerName;
			
			PlayingBrandBtn.interactable = false;
			
			if (_playerLists.Count > 1) {
				// The next player in turn order, wrapping round to the first; with 3 players and
				// index 2, the waiting entry is player 0.
				int waitingIndex = _playingIndex + 1;
				if (waitingIndex >= _playerLists.Count)
					waitingIndex = 0;
				
				WaitingSongNameTxt.text = _playerLists[waitingIndex].PlayInfoArray.Length > 0 ? _playerLists[waitingIndex].PlayInfoArray[0].Name : Translation.Get("JukeboxNoTrack");
				WaitingBrandNameTxt.text = _playerLists[waitingIndex].PlayInfoArray.Length > 0 ? _playerLists[waitingIndex].PlayInfoArray[0].Brand : "";
				WaitingUserNameTxt.text = _playerLists[waitingIndex].PlayerName;
			} else if (_playerLists[_playingIndex].PlayInfoArray.Length > 1) {
				WaitingSongNameTxt.text = _playerLists[_playingIndex].PlayInfoArray[1].Name;
				WaitingBrandNameTxt.text = _playerLists[_playingIndex].PlayInfoArray[1].Brand;
				WaitingUserNameTxt.text = _playerLists[_playingIndex].PlayerName;
			}
		} else {
			PlayingBrandBtn.interactable = true;
			
			PlayingSongNameTxt.text = Translation.Get("JukeboxNoTrack");
			
			// An empty jukebox shows an add-track prompt in a custom colour and makes the brand
			// button clickable.
			PlayingBrandNameTxt.color = new Color32(203, 243, 59, 255);
			PlayingBrandNameTxt.text = Translation.Get("JukeboxAddTrack");
			
			PlayingUserNameTxt.text = "";
			WaitingSongNameTxt.text = Translation.Get("JukeboxNoTrack");
			WaitingBrandNameTxt.text = "";
			WaitingUserNameTxt.text = "";
		}
		
		WaitingBtn.gameObject.SetActive(_playerLists != null && _playerLists.Count > 1);
	}
	
	private void DisplayWaitingList() {
		int index = 0;
		int maxNum = 10;
		
		if (_playerLists != null) {
			// Lists each player's first track in turn order, starting with the current player and
			// wrapping round, and skips empty lists. Each loop stops once the count passes maxNum.
			for (int i = _playingIndex; i < _playerLists.Count; i++) {
				if (_playerLists[i].PlayInfoArray.Length == 0)
					continue;
				if (index < _musicItemList.Count) {
					_musicItemList[index].ShowInWaitingList(_playerLists[i].PlayInfoArray[0]);
				} else {
					InitMusicItem(_playerLists[i].PlayInfoArray[0]);
				}
				index++;
				
				if (index > maxNum)
					break;
			}
			
			for (int i = 0; i < _playerLists.Count; i++) {
				if (i >= _playingIndex)
					break;
				if (_playerLists[i].PlayInfoArray.Length == 0)
					continue;
				if (index < _musicItemList.Count) {
					_musicItemList[index].ShowInWaitingList(_playerLists[i].PlayInfoArray[0]);
				} else {
					InitMusicItem(_playerLists[i].PlayInfoArray[0]);
				}
				index++;
				
				if (index > maxNum)
					break;
			}
		}
		
		// Leftover rows are hidden so they can be reused later.
		while(index < _musicItemList.Count) {
			_musicItemList[index].gameObject.SetActive(false);
			index++;
		}
	}
	
	private void Awake() {
		// The music library window is active while InitLabelText runs and is hidden again
		// afterwards.
		MusicLibWin.gameObject.SetActive(true);
		UIManager.InitLabelText(gameObject);
		OriginalMusicObj.SetActive(false);
		MusicLibWin.gameObject.SetActive(false);	
	}
	
	private void InitMusicItem(PlayInfo info) {
		GameObject newObj = GameObject.Instantiate(OriginalMusicObj);
		newObj.transform.SetParent(OriginalMusicObj.transform.parent, false);
		
		MusicItemBaseInternal script = newObj.GetComponent<MusicItemBaseInternal>();
		if (script != null) {
			script.ShowInWaitingList(info);
			_musicItemList.Add(script);
		}
	}

	// forceSend will DIRECTLY update local playlist to region server,
	// or it will first compare with sent playlist, if it's actually different, it will do the same things
	public void SendPlaylist(bool forceSend = false) {
		// if _myPlaylist is null, it means that user's playlist is not loaded and just got default one (which gets created on client-side)
		if (!NetworkBaseInternal.IsConnected || _myPlaylist == null || App.WorldManager.LastRegion() != _lastRegionStarted) {
			Debug.Log("SendPlaylist failed, region server is not connected or user's playlist not loaded yet." + NetworkBaseInternal.IsConnected);
			return;
		}
		
		bool needSend = false;
		int length = _myPlaylist.PlayInfoArray == null ? 0 : _myPlaylist.PlayInfoArray.Length;

		// An index past the end wraps to the first track.
		if (_myPlayIndex >= length)
			_myPlayIndex = 0;
		
		// only save/send the first two music to the server
		PlayerPlaylist toSend = new PlayerPlaylist();
		toSend.Id = _myPlaylist.Id;
		toSend.PlayerId = _myPlaylist.PlayerId;
		toSend.PlayerName = _myPlaylist.PlayerName;
		// The pair is the track at the index and the next one, wrapping round. One track fills
		// both slots, and 3 tracks at index 2 give tracks 2 and 0.
		if (length > 0) {
			toSend.PlayInfoArray = new PlayInfo[2];
			toSend.PlayInfoArray[0] = _myPlaylist.PlayInfoArray[_myPlayIndex];
			toSend.PlayInfoArray[1] = _myPlaylist.PlayInfoArray[_myPlayIndex+1 >= _myPlaylist.PlayInfoArray.Length ? 0 : _myPlayIndex+1];
		} else {
			toSend.PlayInfoArray = new PlayInfo[0];
		}

		if (forceSend) {
			_sentPlaylist = toSend;
			Debug.Log("SendPlaylist(force): " + App.AppBootstrap.Serialize<PlayerPlaylist>(_sentPlaylist));
			NetworkBaseInternal.SendJukeboxPlaylist(App.AppBootstrap.Serialize<PlayerPlaylist>(_sentPlaylist));
		} else {
			// A non-forced send goes out only if the pair's length or any id differs from the last
			// one sent.
			if (_sentPlaylist == null || _sentPlaylist.PlayInfoArray.Length != toSend.PlayInfoArray.Length) {
				needSend = true;
			} else {
				for (int i = 0; i < _sentPlaylist.PlayInfoArray.Length; i++) {
					if (_sentPlaylist.PlayInfoArray[i].Id != toSend.PlayInfoArray[i].Id) {
						needSend = true;
						break;
					}
				}
			}
			
			if (needSend) {
				_sentPlaylist = toSend;
				Debug.Log("SendPlaylist(need): " + App.AppBootstrap.Serialize<PlayerPlaylist>(_sentPlaylist));
				NetworkBaseInternal.SendJukeboxPlaylist(App.AppBootstrap.Serialize<PlayerPlaylist>(_sentPlaylist));
			}
		}
		
		Debug.Log("SendPlaylist forceSend:" + forceSend + " needSend:" + needSend);
	}

	public void StartJukebox() {
		// The playlist is fetched only once per region. Hide resets the stored region so that the
		// next start fetches it again.
		if (App.WorldManager.LastRegion() != _lastRegionStarted) {
			_lastRegionStarted = App.WorldManager.LastRegion();
			App.AppBootstrap.GetPlaylist(MusicCategory, OnLoadPlaylist);
		}
	}
	
	private void OnLoadPlaylist(PlayerPlaylist playlist) {
		_myPlaylist = playlist;
		// The loaded playlist is stamped with the session's id and name, and a null track array
		// becomes empty so that later length checks hold.
		_myPlaylist.PlayerId = (int)Session.AvatarID;
		_myPlaylist.PlayerName = Session.UserName;
		if (_myPlaylist.PlayInfoArray == null)
			_myPlaylist.PlayInfoArray = new PlayInfo[0];
		SendPlaylist(true);
	}
	
}
