using App;
using UnityEngine;

/// <summary>
/// This is a component class and cannot be instantiated directly or via a constructor.
/// Add it to your game object via the Inspector or code.
/// </summary>
[AddComponentMenu("")]
// ReSharper disable once CheckNamespace
public class StartableChatBaseInternal : Startable
{
    // this field holds parameter settings via the Inspector
    protected bool Live;
    // ReSharper disable once FieldCanBeMadeReadOnly.Local ;; not to used by user
    public string Keyword = "";
    protected int EveryFrameCount = Constants.ExecuteEveryFrameCountDefault;

    /// <summary>
    /// Runs when this scripted element is enabled for use
    /// </summary>
    protected override void StartableStart()
    {
        ChatService.AddChatSubmitHandler(OnChatSend);
        Live = true;
        gameObject.SetActive(Live);
    }

    /// <summary>
    ///  Runs when this scripted element is disabled after use
    /// </summary>
    protected override void StartableAbort()
    {
        ChatService.RemoveChatSubmitHandler(OnChatSend);
        Init();
    }

    // default/initialization
    private void Awake()
    {
        Init();
    }

    private void OnDestroy()
    {
        ChatService.RemoveChatSubmitHandler(OnChatSend);
    }

    // initializing handle GO
    private void Init()
    {
        Live = false;
        gameObject.SetActive(Live);
    }

    // listen for specific messages sent by the particular chat channel via the chat service's submit handler
    private void OnChatSend(ChatChannel channel, string chatMessage)
    {
        //if no keyword is set, any message send by the player will get to start this Startable Quest Element
        if (string.IsNullOrEmpty(Keyword) || chatMessage.ToLower().Contains(Keyword.ToLower()))
        {
            ChatService.RemoveChatSubmitHandler(OnChatSend); // we don't need it any more
            Init(); //just to put it back to initial state
            EndCallBack(true);
        }
    }
}
