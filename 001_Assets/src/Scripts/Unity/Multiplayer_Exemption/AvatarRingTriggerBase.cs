/*
 * Shows a ring at a pending avatar effect and decides each frame whether that effect starts, is
 * offered to the local player, or is removed. It works with the AvatarEffectBaseInternal on the
 * same GameObject. Nearby NPCs are handed to that effect when this client owns the channel. A
 * local player other than the initiator who comes within 5 units is asked whether to play. The
 * whole object is removed after 60 seconds.
 */
using UnityEngine;
using ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class AvatarRingTriggerBaseInternal : MonoBehaviour 
{
    public float Distance;

    private GameObject _ring;
    private float _waitTime;

    AvatarEffectNPCBaseInternal[] _npcs;

    public void Awake()
    {
        // Only NPCs present when this component wakes are checked; ones created later are never
        // seen.
        _npcs = GameObject.FindObjectsOfType<AvatarEffectNPCBaseInternal>();

        _waitTime = Time.time + 60.0f;
        // The ring prefab is placed at this object and parented to it, and OnDestroy removes it if
        // it still exists.
        _ring = App.ObjectSpawner.FillArray(App.AssetLoader.Load("Prefabs/ClipRing"), this.transform.position, Quaternion.identity);
        _ring.transform.parent = transform;
    }

    public void OnDestroy()
    {
        if(_ring != null)
        {
            Destroy(_ring);
        }
    }

    public void Update()
    {
        var effect = GetComponent<AvatarEffectBaseInternal>();
        
        foreach(var npc in _npcs)
        {
            // On the owning client, an NPC within 5 units is passed to the effect on every frame
            // it stays in range. On any other client the effect is torn down instead.
            if(Vector3Utils.Distance(npc.transform.position, transform.position) <= 5.0f)
            {
                if(effect.Channel.Mine)
                {
                    effect.TriggerNPCEntry(npc.transform);
                }
                else
                {                    
                    Destroy(effect.gameObject);
                    Destroy(_ring);
                    Destroy(this);
                    return;
                }
            }
        }

        // Sixty seconds after Awake, the ring and this object are removed and the effect is told
        // to destroy itself.
        if(_waitTime < Time.time)
        {
            Destroy(_ring);
            Destroy(this.gameObject);
            effect.TriggerDestroy();
            return;
        }

        // Destroy is deferred to the end of the frame, so the checks below still run once after
        // the effect has started.
        if(effect.Started)
        {
            Destroy(_ring);
            Destroy(this);
        }                

        if(Vector3Utils.Distance(App.WorldManager.GetLocalPlayer().transform.position, transform.position) > 5.0f)
        {
            // Only the initiator drops the effect by moving more than 5 units away.
            if(effect.AvatarA == App.WorldManager.GetLocalPlayer().transform)
            {
                Destroy(_ring);
	            Destroy(this.gameObject);
	        }
	    }        

        if(Vector3Utils.Distance(App.WorldManager.GetLocalPlayer().transform.position, transform.position) <= 5.0f)
        {
            if(effect.AvatarA != App.WorldManager.GetLocalPlayer().transform)
            {
				// Removing this component first means the prompt is shown only once. Because
				// Destroy takes effect after this Update, the lines below still run. Choosing play
				// calls effect.TriggerEntry, and the owner's name is looked up from the channel's
				// player ID.
				Destroy(_ring);
                Destroy(this);
                MessageChannel channel = effect.Channel;
                uint playerId = channel.PlayerID;
                string playerName = App.WorldManager.GetPlayerName(playerId);
                ConfirmWinBaseInternal.Instance.Show(effect.TriggerEntry, null, "", Translation.Get("AvatarEffectPlayCconfirm", "this animation", playerName), Translation.Get("ButtonPlay"), Translation.Get("ButtonNo"), "", 0, 0, "");
            }
        }
        return;            
    }
}
