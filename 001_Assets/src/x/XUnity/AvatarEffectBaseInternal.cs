using System.Collections.Generic;

using App;
using ValviVik;
using ValviVik.Teldevik.Utility;
using UnityEngine;

using Random = UnityEngine.Random;

[AddComponentMenu("")]
public class AvatarEffectBaseInternal : SynchronisedObjectBaseInternal
{
    /// <summary>
    /// The very last game object, and we know who instantiated it. 
    /// </summary>
    public static GameObject CurrentOwnedEffect;

    /// <summary>
    /// Remember what the last gesture used. 
    /// </summary>
	public static int LastPlayedGestureParticipants;

    /// <summary>
    /// The name of the animation 
    /// </summary>
	[HideInInspector]
    public string Name;

    /// <summary>
    /// The animation description
    /// </summary>
	[HideInInspector]
    public string Description;

    [Tooltip("Does this gesture have a intended gender?")]
    public bool IsGendered;
    /// <summary>
    /// The nominal gender for this gesture
    /// </summary>
    [Tooltip("The nominal gender of the animation - keep in mind, will still play on both genders.")]
    public Gender NominalGender;

    /// <summary>
    /// The number of participants this animation affects. Currently supported values are 1 or 2.
    /// </summary>
    [Tooltip("The number of participants this animation affects. Currently supported values are 1 or 2.")]
    public int Participants = 1;

    [Header("Trigger")]
    /// <summary>
    /// Whether to use the system ring to detect entry triggers for gestures
    /// </summary>
    public bool UsesRadius;

    /// <summary>
    /// The entry radius
    /// </summary>
    public float EntryRadius;

    /// <summary>
    /// Whether this animation effect is set or not
    /// </summary>
    protected bool HasSet;

    /// <summary>
    /// Whether this animation effect has started or not
    /// </summary>
    protected bool HasStarted;

    public bool Started
    {
        get { return _started; }
    }

    /// <summary>
    /// Whether the player is participating in this gesture or not
    /// </summary>
    [HideInInspector]
    public bool Participating;

    private bool _stopLoop;

    /// <summary>
    /// The animation's initiator
    /// </summary>
    internal Transform AvatarA;

    /// <summary>
    /// The animation's reciever
    /// </summary>
    internal Transform AvatarB;

    /// <summary>
    /// The start time of this animation
    /// </summary>
    protected float StartTime;

    [Header("Playback")]
    /// <summary>
    /// Whether to loop this gesture
    /// </summary>
    public bool Looped;
    /// <summary>
    /// Whether to start the gesture manually or not 
    /// </summary>
    [HideInInspector]
    public bool ManualStart;

    /// <summary>
    /// Whether this gesture has started playing or not.
    /// </summary>
    private bool _started;

    /// <summary>
    /// Internal effects handlers
    /// </summary>
    AvatarEffectBase[] Effects;
    
    /// <summary>
    /// Who created this avatar effect
    /// </summary>
	private string _originalMaster;

    protected uint NetworkOwnerID = 0;
    private bool _confirmed;

    public virtual void Awake()
    {
        SubscribeToNetworkMessages();
    }

    public void SetParameters(Transform initiator, Transform recipient)
    {
        Debug.Log("Set Parameters has been called, " + ManualStart + " manual start");

        LastPlayedGestureParticipants = Participants;
        HasSet = true;

        AvatarA = initiator;
        AvatarB = recipient;

        Effects = GetComponentsInChildren<AvatarEffectBase>();

        foreach(AvatarEffectBase effect in Effects)
        {
            effect.Initialise(this);
        }

        StartTime = Time.time;
        _started = true;
    }

    public void Update()
    {
        if(!Started)
        {
            return;
        }

        bool anything = false;

        foreach(AvatarEffectBase effect in Effects)
        {
            bool stillgoing = effect.FrameUpdate(Time.time - StartTime);

            if(!anything && stillgoing)
            {
                anything = true;
            }
        }

        if(!anything)
        {
            if(Started)
            {
                if(Looped)
                {
                    if(Session.AvatarID == NetworkOwnerID && !_stopLoop && Participants < 2) { SetParameters(AvatarA, AvatarB); return; }
                    if(Session.AvatarID == NetworkOwnerID && _stopLoop && Participants < 2)
                    {
                        UIBaseInternal.ClearActivityButton(Translation.Get("ButtonStopLooping"));
                    }
                }

                if(Session.AvatarID == NetworkOwnerID || Participants > 1)
                { 
                    if(UIManager.Instance != null)
                    {
                        if(UIManager.MainUI != null)
                            UIManager.MainUI.HideAnimateCameralPanel();
                    }
                }
                Destroy(gameObject);
            }
        }
        
    }

    public void Start()
    {
        if(ManualStart)
        {
            return;
        }
        
        if(SpawnParameters.ContainsKey(0))
        {
            uint refID = (uint)(int)SpawnParameters[0];
            NetworkOwnerID = refID;
            if(WorldManager.GetLocalAvatar().AvatarID == refID)
            {
                // Add a bouton to switch this looping animation off
                if(Looped && Participants < 2)
                    UIBaseInternal.SetActivityButton(Translation.Get("ButtonStopLooping"), () => { _stopLoop = true; }, "");

                Debug.Log("Participating in animation");

                CurrentOwnedEffect = gameObject;
                Participating = true;

                AvatarA = WorldManager.GetLocalAvatar().transform;
            }
            else if(WorldManager.avatarComponents.ContainsKey(refID))
            {
                AvatarA = WorldManager.avatarComponents[refID].transform;
            }

            _originalMaster = (string)SpawnParameters[1];
        }

        if(AvatarA != null && Participants == 1)
        {
            SetParameters(AvatarA, null);
        }
        else if(Participants >= 2 && UsesRadius)
        {
            Debug.Log("Creating animation trigger circle");
            AvatarRingTriggerBaseInternal tInst = gameObject.AddComponent<AvatarRingTriggerBaseInternal>();
            tInst.Distance = EntryRadius;
        }
    }

    public void TriggerDestroy()
    {
        if(Channel.Mine)
        {
            SendMessageToAllClients("AvatarEffect_Destroy", new VariableHashtable() { { 0, (int)Session.AvatarID } }, true, false, false);
        }
    }

    public void TriggerNPCEntry(Transform npc)
    {
        TriggerDestroy();
        Participating = true;
        SetParameters(WorldManager.GetLocalAvatar().transform, npc);
    }

    public void TriggerEntry()
    {
        if(_started)
        {
            return;
        }

        if(Participants > 1)
        {
            SendMessageToAllClients("AvatarEffect_Enter", new VariableHashtable() { { 0, (int)Session.AvatarID } }, true, false, false);
        }
    }

    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
        if(messagename == "AvatarEffect_Destroy")
        {
            Debug.Log("*** Got AE Destroy");

            if((int)message[0] == NetworkOwnerID)
            {
                Debug.Log("Destroying AvatarEffect");
                Destroy(gameObject);
            }
        }
        if(messagename == "AvatarEffect_Enter" && !_confirmed)
        {
            if(NetworkOwnerID != Session.AvatarID)
            {
                return;
            }

            Debug.Log("*** Got AE Enter");

            uint origin = (uint)(int)message[0];

            SendMessageToAllClients("AvatarEffect_Confirm", new VariableHashtable() { { 0, (int)Session.AvatarID }, { 1, (int)origin } }, true, true, false);

            _confirmed = true;
        }
        if(messagename == "AvatarEffect_Confirm")
        {
            Debug.Log("*** Got AE Confirm");

            if(_started)
            { 
                return;
            }
                

            _started = true;

            AvatarRingTriggerBaseInternal rTrigger = GetComponent<AvatarRingTriggerBaseInternal>();

            if(rTrigger != null)
            {
                Destroy(rTrigger);
            }

            uint Originator = (uint)(int)message[0];
            uint Reciever = (uint)(int)message[1];

            if(Session.AvatarID == Originator || Session.AvatarID == Reciever)
            {
                Participating = true;
            }

            AvatarA = WorldManager.GetAvatar(Originator).transform;
            AvatarB = WorldManager.GetAvatar(Reciever).transform;

            if(AvatarA != null)
            {
                if(AvatarB != null && Participants == 2)
                {
                    Debug.Log("Starting animation");

                    SetParameters(AvatarA, AvatarB);

                    return;
                }
            }

            Debug.LogWarning("Something odd just happened; " + AvatarA + ", " + AvatarB + ", " + Participants);
        }
    }
}
