/// <summary>
/// Shows a collapsible category header in the member list; each click flips IsOpened, swaps the
/// arrow icons and asks RoomInfoWin to redraw its members.
/// </summary>
[UnityEngine.AddComponentMenu("")]
public class MembersCategoryBaseInternal : UnityEngine.MonoBehaviour {
  // Name variable definition
  public UnityEngine.UI.Text NameTxt;
  public UnityEngine.GameObject DownArrow;
  public UnityEngine.GameObject RightArrow;

  public bool IsOpened = false;

  public void CategoryOnClick()
  {
    IsOpened = !IsOpened;
    DownArrow.SetActive(IsOpened);
    RightArrow.SetActive(!IsOpened);
    UIManager.RoomInfoWin.DisplayMembers();
  }

  public void SetName(string name)
  {
    NameTxt.text = name;
    // The arrows are synced with IsOpened here so a header starts in the correct state before any
    // click.
    DownArrow.SetActive(IsOpened);
    RightArrow.SetActive(!IsOpened);
  }

  public void Dispose()
  {
    UnityEngine.Object.DestroyObject(gameObject);
  }
}
