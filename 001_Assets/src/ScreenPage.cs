using System.Xml;
using UnityEngine;

// A simple web view: shows a downloaded page written in the DynUI markup.
public class ScreenPage : MonoBehaviour
{
	private XmlDocument _page;

	public void CopyWebpage(string text) {
		_page = DynUI.ParseDocument(text);
	}

	private void OnGUI() {
		if (_page != null) {
			DynUI.Render(_page);
		}
	}
}
