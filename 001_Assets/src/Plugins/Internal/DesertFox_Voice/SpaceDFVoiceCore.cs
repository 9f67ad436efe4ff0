/*
 * Creates one voice controller per player the first time that player's voice data is processed,
 * attaching it under the player's avatar and feeding its audio into lip sync. Initialise builds
 * the core object, whose Awake publishes it through Instance, and Process then calls CreatePlayer
 * for any player without a live controller.
 */
using UnityEngine;
using System.Collections.Generic;
using App;

public class SpaceDFVoiceCore : MonoBehaviour
{
    public static SpaceDFVoiceCore Instance;

    private Dictionary<int, SpaceDFVoiceController> RegisteredAgents = new Dictionary<int, SpaceDFVoiceController>();

    public void Awake()
    {
        Instance = this;
    }

    internal void CreatePlayer(int player)
    {
        // The local player's avatar comes from WorldManager.GetPlayerAvatar; other players must
        // already be in avatarComponents, or nothing is registered and the next Process call tries
        // again.
        bool local = player == (int)Session.AvatarID;
        AvatarComponentBaseInternal avatar;

        if (local)
        {
            avatar = WorldManager.GetPlayerAvatar();
        }
        else if (WorldManager.avatarComponents.ContainsKey((uint)player))
        {
            avatar = WorldManager.avatarComponents[(uint)player];
        }
        else
        {
            return;
        }

        GameObject voice = Object.Instantiate<GameObject>(AssetLoader.LoadResourcePrefab("DFVoicePlayer"));
        voice.transform.parent = avatar.transform;
        voice.transform.localPosition = Vector3.zero;
        voice.transform.localRotation = Quaternion.identity;
        voice.name = "Voice Controller";

        SpaceDFVoiceController controller = voice.GetComponent<SpaceDFVoiceController>();
        controller.PlayerID = player;
        if (local)
        {
            controller.Local = true;
        }
        RegisteredAgents[player] = controller;

        AudioSource source = voice.GetComponent<AudioSource>();
        avatar.CreateLipSync(source);
        if (local)
        {
            // Only the local player's voice is routed to SelfMixer; other players keep the
            // prefab's mixer group.
            source.outputAudioMixerGroup = AudioManagerBaseInternal.Instance.SelfMixer;
        }
    }

    public bool HasAgent(int player)
    {
        return RegisteredAgents.ContainsKey(player);
    }

    public void Process(byte[] headers, byte[] packet, int player)
    {
        // Unity's == reports a destroyed controller as null, so a controller that was removed is
        // created again and its entry replaced.
        if (!RegisteredAgents.ContainsKey(player) || RegisteredAgents[player] == null)
        {
            CreatePlayer(player);
        }
    }

    public static void Initialise()
    {
        GameObject core = new GameObject("Voice Chat Core");
        core.AddComponent<SpaceDFVoiceCore>();
    }
}
