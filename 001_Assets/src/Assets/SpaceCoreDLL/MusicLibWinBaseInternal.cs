/*
 * Backs a two-pane editor for the local user's jukebox queue: one grid shows the queue and the
 * other shows the music library, filtered by a search box. Show takes the queue or loads it, and
 * fetches the library while none is held. Each pane is drawn by cloning a hidden template row, and
 * later redraws reuse those clones. Adding and deleting change only the row list, so the queue
 * object changes only when ApplyBtnOnClicked copies the rows back, saves the id list and passes
 * the queue to the jukebox window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ValviVik.Teldevik.Utility;
using System;


[AddComponentMenu("")]
public class MusicLibWinBaseInternal : MonoBehaviour {
	public GameObject OriginalQueueItemObj;
	public Scrollbar MyQueueScrollbar;
	public GridLayoutGroup MyQueueGridGroup;
	public RectTransform MyQueueGridGroupRect;
	
	public GameObject OriginalMusicLibItemObj;
	public Scrollbar MusicLibScrollbar;
	public GridLayoutGroup MusicLibGridGroup;
	public RectTransform MusicLibGridGroupRect;
	
	public SWInputFieldBaseInternal SearchInput;
	
	/// <summary>
	/// Index of the queue row marked as playing. Show sets it, deleting an earlier row lowers it,
	/// and applying hands it back together with the queue.
	/// </summary>
	private int _myPlayIndex = 0;
	private PlayerPlaylist _myQueue;
	private PlayLib _musicLib;
	
	private List<MusicItemBaseInternal> _myQueueList = new List<MusicItemBaseInternal>();
	private List<MusicItemBaseInternal> _musicLibList = new List<MusicItemBaseInternal>();
	
	/// <summary>
	/// Comma-joined ids from the last save, so applying skips the save and the jukebox update when
	/// nothing changed.
	/// </summary>
	private string _playids = "";
	
	private const int _musicLibPageSize = 20;
	
	
	public void Show(PlayerPlaylist myQueue, int myPlayIndex = 0) {
		Debug.Log("MusicLibWin.Show - myPlayIndex:" + myPlayIndex);
		this.gameObject.SetActive(true);
		
		_myPlayIndex = myPlayIndex;
		
		if (myQueue == null) {
			App.AppBootstrap.GetPlaylist(UIManager.JukeboxWin.MusicCategory, delegate (PlayerPlaylist playlist) {
				_myQueue = playlist;
				DisplayMyQueue();
			});
		} else {
			_myQueue = myQueue;
			DisplayMyQueue();
		}

		// The library is fetched only while none is held. Once it is loaded, later Show calls keep
		// the library rows from the last draw.
		if (_musicLib == null) {
			_musicLibList = new List<MusicItemBaseInternal>();
			App.AppBootstrap.GetLibrary(UIManager.JukeboxWin.MusicCategory, delegate (PlayLib playlib) {
				_musicLib = playlib;
				DisplayMusicLib();
			}, "", 50, 0);
		}
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);
	}
	
	public void ApplyBtnOnClicked() {
		Hide();
		
		if (_myQueue == null)
			return;
		
		string playids = "";
		
		// When the row count differs, a new array of that size replaces the queue's tracks;
		// otherwise the existing array is overwritten in place.
		int length = _myQueue.PlayInfoArray == null ? 0 : _myQueue.PlayInfoArray.Length;
		if (_myQueueList.Count != length)
			_myQueue.PlayInfoArray = new PlayInfo[_myQueueList.Count];

		for (int i = 0; i < _myQueueList.Count; i++) {
			_myQueue.PlayInfoArray[i] = _myQueueList[i].MusicInfo;
			// Builds the id list in row order; for example, rows with ids 5 and 9 give "5,9".
			playids += playids == "" ? _myQueueList[i].MusicInfo.Id.ToString() : "," + _myQueueList[i].MusicInfo.Id.ToString();
		}
		
		// Because _playids starts empty, applying an empty queue first triggers no save.
		if (_playids != playids) {
			_playids = playids;
			App.AppBootstrap.SavePlaylist(_myQueue.Id, playids, UIManager.JukeboxWin.MusicCategory, null);

			UIManager.JukeboxWin.UpdateMyPlaylist(_myQueue, _myPlayIndex);
		}
	}
	
	public void CancelBtnOnClicked() {
		Hide();
	}
	
	public void SearchValueOnChanged() {
		DisplayMusicLib();
	}
	
	public void SearchBtnOnClicked() {
		DisplayMusicLib();
	}
	
	public void AddMusicToMyQueue(PlayInfo info) {
		bool exist = false;
		// A track whose id is already queued is not added a second time.
		for (int i = 0; i < _myQueueList.Count; i++) {
			if (_myQueueList[i].MusicInfo.Id == info.Id) {
				exist = true;
				break;
			}
		}
		if (exist == false) {
			InitMyQueueItem(info);
			
			// Grid height is one cell plus spacing per row. With 60 per row, four rows give 240
			// and keep the scrollbar hidden, while a fifth gives 300 and shows it.
			float height = (MyQueueGridGroup.cellSize.y + MyQueueGridGroup.spacing.y) * _myQueueList.Count;
			MyQueueGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			MyQueueScrollbar.gameObject.SetActive(height > 240);
			MyQueueScrollbar.value = 0;
		}
	}
	
	public void DeleteMusicFromMyQueue(int infoId) {
		for (int i = 0; i < _myQueueList.Count; i++) {
			if (_myQueueList[i].MusicInfo.Id == infoId) {
				// Deleting a row before the playing one shifts the index down, so it still points
				// at the same track.
				if (i < _myPlayIndex)
					_myPlayIndex--;
				
				_myQueueList[i].Dispose();
				_myQueueList.RemoveAt(i);
			}
		}
		
		float height = (MyQueueGridGroup.cellSize.y + MyQueueGridGroup.spacing.y) * _myQueueList.Count;
		MyQueueGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		MyQueueScrollbar.gameObject.SetActive(height > 240);
	}
	
	private void InitMyQueueItem(PlayInfo info, bool isPlaying = false) {
		GameObject newObj = GameObject.Instantiate(OriginalQueueItemObj);
		// Clones join the template's parent so the grid lays them out, and passing false keeps
		// their local layout values.
		newObj.transform.SetParent(OriginalQueueItemObj.transform.parent, false);
		
		MusicItemBaseInternal script = newObj.GetComponent<MusicItemBaseInternal>();
		if (script != null) {
			script.ShowInMyQueue(info, isPlaying);
			_myQueueList.Add(script);
		}
	}
	
	/// <summary>
	/// Redraws the queue from _myQueue: existing rows are reused by position, missing rows are
	/// cloned, and rows beyond the queue length are disposed.
	/// </summary>
	private void DisplayMyQueue() {
		int length = _myQueue.PlayInfoArray == null ? 0 : _myQueue.PlayInfoArray.Length;
		
		int i = 0;
		for (i = 0; i < length; i++) {
			if (i < _myQueueList.Count) {
				_myQueueList[i].ShowInMyQueue(_myQueue.PlayInfoArray[i], i == _myPlayIndex);
			} else {
				InitMyQueueItem(_myQueue.PlayInfoArray[i], i == _myPlayIndex);
			}
		}
		
		// i now equals the queue length, so the height fits every row.
		float height = (MyQueueGridGroup.cellSize.y + MyQueueGridGroup.spacing.y) * i;
		MyQueueGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		
		while (i < _myQueueList.Count) {
			_myQueueList[i].Dispose();
			_myQueueList.RemoveAt(i);
		}
		
		// A full redraw sets the scrollbar to 1, while adding a row sets it to 0.
		MyQueueScrollbar.value = 1;
		
		MyQueueScrollbar.gameObject.SetActive(height > 240);
	}
	
	private void DisplayMusicLib() {
		int length = _musicLib == null || _musicLib.PlayInfoArray == null ? 0 : _musicLib.PlayInfoArray.Length;
		int index = 0;
	
		for (int i = 0; i < length; i++) {
			// With a non-blank search, a track stays only if its name or brand contains the text,
			// compared in lower case. A blank search keeps every track.
			if (SearchInput.text.Trim() != "" &&
				_musicLib.PlayInfoArray[i].Name.ToLower().Contains(SearchInput.text.ToLower()) == false &&
				_musicLib.PlayInfoArray[i].Brand.ToLower().Contains(SearchInput.text.ToLower()) == false)
				continue;
			
			if (index < _musicLibList.Count) {
				_musicLibList[index].ShowInAllMusic(_musicLib.PlayInfoArray[i]);
			} else {
				GameObject newObj = GameObject.Instantiate(OriginalMusicLibItemObj);
				newObj.transform.SetParent(OriginalMusicLibItemObj.transform.parent, false);
				
				MusicItemBaseInternal script = newObj.GetComponent<MusicItemBaseInternal>();
				if (script != null) {
					script.ShowInAllMusic(_musicLib.PlayInfoArray[i]);
					_musicLibList.Add(script);
				}
			}
			
			index++;
		}
		
		// index counts the matching tracks, so the grid height fits the current results.
		MusicLibGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (MusicLibGridGroup.cellSize.y + MusicLibGridGroup.spacing.y) * index);
		
		// Surplus rows from an earlier, longer result are hidden rather than destroyed, so a later
		// search can reuse them.
		while (index < _musicLibList.Count) {
			_musicLibList[index].gameObject.SetActive(false);
			index++;
		}
	}
	
	/// <summary>
	/// Templates are hidden so that only their clones appear in the grids.
	/// </summary>
	private void Awake() {
		OriginalMusicLibItemObj.SetActive(false);
		OriginalQueueItemObj.SetActive(false);
	}
}
