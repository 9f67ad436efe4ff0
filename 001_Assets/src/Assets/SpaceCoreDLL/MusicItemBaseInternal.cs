/*
 * A list row that shows one PlayInfo entry in one of three layouts and sends its button clicks,
 * with that entry, to the jukebox's music library window. Each Show method stores the entry, fills
 * the two labels only when the entry is non-null, and then activates the row.
 */
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;


[AddComponentMenu("")]
public class MusicItemBaseInternal : MonoBehaviour {
	public Text NameTxt;
	public Text InfoTxt;
	public SWButtonBaseInternal ItemBtn;
	
	public PlayInfo MusicInfo = null;

	public void Dispose() {
		GameObject.DestroyObject(this.gameObject);
	}
	
	public void ShowInAllMusic(PlayInfo musicInfo) {
		MusicInfo = musicInfo;
		if (MusicInfo != null) {
			NameTxt.text = MusicInfo.Name;
			InfoTxt.text = MusicInfo.Brand;
			
			ItemBtn.gameObject.SetActive(true);	
		}
		this.gameObject.SetActive(true);
	}
	
	public void ShowInMyQueue(PlayInfo musicInfo, bool isPlaying = false) {
		MusicInfo = musicInfo;
		if (MusicInfo != null) {
			NameTxt.text = MusicInfo.Name + " - " + MusicInfo.Brand;
			InfoTxt.text = isPlaying ? Translation.Get("JukeboxPlaying") : Translation.Get("JukeboxWaiting");
			// In the queue layout, the row's button is hidden while its entry is the one playing.
			ItemBtn.gameObject.SetActive(!isPlaying);	
		}
		this.gameObject.SetActive(true);
	}
	
	public void ShowInWaitingList(PlayInfo musicInfo) {
		MusicInfo = musicInfo;
		if (MusicInfo != null) {
			NameTxt.text = MusicInfo.Name;
			InfoTxt.text = MusicInfo.Brand;
		}
		this.gameObject.SetActive(true);
	}
	
	public void AddBtnOnClick() {
		UIManager.JukeboxWin.MusicLibWin.AddMusicToMyQueue(MusicInfo);
	}
	
	/// <summary>
	/// Reads the stored entry's Id, so a Show call with a non-null entry must come first.
	/// </summary>
	public void DeleteBtnOnClick() {
		UIManager.JukeboxWin.MusicLibWin.DeleteMusicFromMyQueue(MusicInfo.Id);
	}
	
}
