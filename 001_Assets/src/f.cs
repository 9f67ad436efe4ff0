/*
 * Renders a small XML markup as Unity immediate-mode GUI, so it runs inside an OnGUI pass and
 * redraws the whole tree each time. ParseDocument builds the XmlDocument. Render walks the tree
 * recursively, turning each known tag into a GUILayout group, label, button or image, and descends
 * through unknown nodes, including the document root. GetLayoutOptions turns width and height
 * attributes into layout options.
 */
using System.Linq;
using System.Xml;
using App;
using UnityEngine;

public static class DynUI {
	public static XmlDocument ParseDocument(string text) {
		var doc = new XmlDocument();
		doc.LoadXml(text);
		return doc;
	}

	public static void Render(XmlDocument doc) {
		Render((XmlNode)doc);
	}

	private static void Render(XmlNode node) {
		// Each Begin call is paired with its End in the same branch, so groups balance however
		// deeply the markup nests. The flexible space pushes a vertical group's children to the
		// top.
		if (node.Name == "vert") {
			if (node.Attributes.Count > 0) {
				GUILayout.BeginVertical(GetLayoutOptions(node));
			} else {
				GUILayout.BeginVertical(new GUILayoutOption[0]);
			}

			for (var i = 0; i < node.ChildNodes.Count; i++)
			{
				Render(node.ChildNodes[i]);
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		} else if (node.Name == "horiz") {
			if (node.Attributes.Count > 0) {
				GUILayout.BeginHorizontal(GetLayoutOptions(node));
			} else {
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			}

			for (var i = 0; i < node.ChildNodes.Count; i++)
			{
				Render(node.ChildNodes[i]);
			}

			GUILayout.EndHorizontal();
		} else if (node.Name == "teleport") {
			if (GUILayout.Button(node.InnerText)) {
				if (node.Attributes != null) {
					if (node.Attributes["dest"] != null) {
						Debug.Log("Teleporting to " + node.Attributes["dest"].Value);
						// The dest attribute must parse as an int, or int.Parse throws during the
						// GUI pass.
						WorldManager.LoadRegion(int.Parse(node.Attributes["dest"].Value), 0, false);
					}
				}
			}
		} else if (node.Name == "a") {
			if (GUILayout.Button(node.InnerText)) {
				if (node.Attributes != null) {
					if (node.Attributes["href"] != null) {
						// Any target attribute, whatever its value, sends href to
						// UIBaseInternal.OpenURL. Without one, the page is downloaded as text and
						// shown in the content viewer.
						if (node.Attributes["target"] != null) {
							UIBaseInternal.OpenURL(node.Attributes["href"].Value, false, false);
						} else {
							AssetLoader.DownloadText(node.Attributes["href"].Value, OpenScreenPage);
						}
					}
				}

				void OpenScreenPage(string s) {
					var simpleWeb = (VPPInternalGUIManager.instance.buildMenu.Find("pcUIPrefab/WhitelistContentViewer/SimpleWebview").gameObject.GetComponent("ScreenPage")) as ScreenPage;
					VPPInternalGUIManager.instance.buildMenu.Find("pcUIPrefab/WhitelistContentViewer").gameObject.SetActive(true);
					simpleWeb.CopyWebpage(s);
				}
			}
		} else if (node.Name == "h1") {
			GUILayout.Label(node.InnerText);
		} else if (node.Name == "h2") {
			GUILayout.Label(node.InnerText);
		} else if (node.Name == "h3") {
			GUILayout.Label(node.InnerText);
		} else if (node.Name == "p") {
			// The style attribute names a GUIStyle from the active skin, with SmallLabel as the
			// default.
			if (node.Attributes["style"] != null) {
				GUILayout.Label(node.InnerText, node.Attributes["style"].Value);
			} else {
				GUILayout.Label(node.InnerText, "SmallLabel");
			}
		} else if (node.Name == "img") {
			var alt = node.Attributes["alt"];
			var src = node.Attributes["src"];
			// The texture is requested on every GUI pass, and the src attribute must be present.
			var tex = AssetLoader.LoadWebTexture(src.Value, false, false);
			// Without attributes the rect ranges from half to full texture size, and an attribute
			// fixes both bounds. Example: a 400x200 texture with width="300" gives a width of 300
			// to 300 and a height of 100 to 200.
			var width = tex.width / 2f;
			var mwidth = (float)tex.width;
			var height = tex.height / 2f;
			var mheight = (float)tex.height;
			var wattrib = node.Attributes["width"];
			var hattrib = node.Attributes["height"];
			if (wattrib != null) {
				width = float.Parse(wattrib.Value);
				mwidth = width;
			}

			if (hattrib != null) {
				height = float.Parse(hattrib.Value);
				mheight = height;
			}

			var frect = GUILayoutUtility.GetRect(width, mwidth, height, mheight);
			if (alt != null) {
				if (frect.Contains(Event.current.mousePosition)) {
					GUI.tooltip = alt.Value;
				}
			}

			GUI.DrawTexture(frect, tex, ScaleMode.ScaleToFit, false);
		} else {
			// Text nodes, the document root and unknown tags draw nothing themselves but pass
			// rendering on to their children.
			for (var i = 0; i < node.ChildNodes.Count; i++)
			{
				Render(node.ChildNodes[i]);
			}
		}
	}

	private static GUILayoutOption[] GetLayoutOptions(XmlNode element) {
		// Only width and height are read, so an element that has only other attributes yields an
		// empty array.
		if (element.Attributes.Count > 0) {
			var options = new System.Collections.Generic.List<GUILayoutOption>();
			var widthattrib = element.Attributes["width"];
			if (widthattrib != null) {
				options.Add(GUILayout.Width(float.Parse(widthattrib.Value)));
			}

			var hattrib = element.Attributes["height"];
			if (hattrib != null) {
				options.Add(GUILayout.Height(float.Parse(hattrib.Value)));
			}

			var optwrite = options.ToArray<GUILayoutOption>();
			return optwrite;
		} else {
			return new GUILayoutOption[0];
		}
	}
}
