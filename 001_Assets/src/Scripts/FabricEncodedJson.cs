using System;

// A chat message as the page's XMPP bridge sends it to FabricReciever (JSON).
[Serializable]
public class FabricEncodedJson
{
	public string Target;
	public string Nick;
	public string Message;
	public string SubData;
	public string SubDataType;
	public string TimeString;
}
