using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class CuratorStatusWindowTests
{
	// A local curator: GET <path> (by default api/1/KEY1/items, the account's items) answers the JSON.
	internal static HttpListener Curator(string json, string path = "/api/1/KEY1/items")
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		Task.Run(() =>
		{
			while (http.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = http.GetContext(); } catch { return; }
				byte[] body = Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath == path ? json : "{}");
				ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == path ? 200 : 403;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		});
		EditorPrefs.SetString("CuratorAddress", "http://127.0.0.1:" + port + "/");
		return http;
	}

	static string[] Labels() => GUI.Drawn.Where(c => c.Kind == "Label").Select(c => c.Text).ToArray();

	[Fact]
	public void MenuListsTheAccountsItemsAndSendsAPendingOneToReview()
	{
		PlayMode.Reset();
		using var curator = Curator("{\"items\":[{\"id\":7,\"product_name\":\"Oak Table\",\"developer\":\"Ann\",\"gold\":12,\"silver\":1500,\"released\":false,\"status\":\"Pending\"}," +
			"{\"id\":8,\"product_name\":\"Lamp\",\"developer\":\"Ann\",\"gold\":0,\"silver\":20,\"released\":true,\"status\":\"Live\"}]}");
		EditorPrefs.SetString("CuratorAPIKey", "KEY1");
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Items and Status"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.Contains("Items in account (2)", Labels());
		Assert.Contains("Oak Table", Labels());
		Assert.Contains("1,500", Labels());
		Assert.Contains("Released", Labels());
		Assert.Single(GUI.Drawn, c => c.Text == "Send to review");

		LogHistory.Clear();
		UnityEditor.StandIn.Answers.Dialog = true;
		Assert.True(GuiInput.ClickButton("Send to review"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.Contains(LogHistory.Entries, e => e.Message == "Application.OpenURL: " + Constants.CuratorUrl + "items/7/review");
		EditorWindow.GetWindow<CuratorStatusWindow>().Close();
	}

	[Fact]
	public void AWrongKeyLeavesTheListEmptyAndLogsTheError()
	{
		PlayMode.Reset();
		using var curator = Curator("{\"items\":[{\"id\":7}]}");
		EditorPrefs.SetString("CuratorAPIKey", "WRONG");
		LogHistory.Clear();
		UnityEditor.StandIn.Menu.Run("Space/Items and Status");
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.Contains("Items in account (0)", Labels());
		Assert.Contains(LogHistory.Entries, e => e.Type == LogType.Error && e.Message.StartsWith("Curator items could not be loaded"));
		EditorWindow.GetWindow<CuratorStatusWindow>().Close();
	}
}
