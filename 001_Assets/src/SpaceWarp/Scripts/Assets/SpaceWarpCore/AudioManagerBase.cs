/*
 * Sets up one-shot UI sound playback and mixer volume control for the scene. On Awake the
 * component stores itself in the static Instance field and builds one child GameObject with a
 * non-spatial AudioSource for each clip assigned in the inspector, all routed to UIMixer. The Play
 * methods trigger those prebuilt sources and do nothing when the matching clip was never assigned.
 * SetVolume converts a 0–2 slider value to decibels and writes it to an exposed parameter on
 * Mixer. StopAllSounds is static and reaches every active AudioSource in the scene, not only the
 * ones built here.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// An empty menu path hides this component from Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class AudioManagerBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Singleton static instance
    /// </summary>
    public static AudioManagerBaseInternal Instance;

    #region Strings

    /// <summary>
    /// These are the names of exposed parameters on Mixer that SetVolume writes to; each must match
    /// a parameter exposed on the mixer asset, otherwise SetFloat returns false and that volume
    /// stays unchanged.
    /// </summary>
    private const string AmbientKey = "AmbientVolume";

    private const string MasterKey = "MasterVolume";

    private const string MusicKey = "MusicVolume";

    private const string SFXKey = "SFXVolume";

    private const string UIKey = "UIVolume";

    private const string VOIPKey = "VOIPVolume";

    #endregion

    #region Inspector

    /// Main Mixer that holds the groups we will update.
    public AudioMixer Mixer;

    // Mixer Groups
    public AudioMixerGroup AmbientMixer;

    public AudioMixerGroup SFXMixer;

    /// <summary>
    /// InitialiseSource routes every source it creates to this group, including the avatar join and
    /// leave clips.
    /// </summary>
    public AudioMixerGroup UIMixer;

    public AudioMixerGroup VOIPMixer;

    public AudioMixerGroup SelfMixer;

    public AudioMixerGroup MusicMixer;

    // UI Fx

    public AudioClip ButtonClick;

    public AudioClip CheckboxTick;

    public AudioClip CheckboxUntick;

    public AudioClip CloseWindow;

    public AudioClip CollapseItem;

    public AudioClip CollectItem;

    public AudioClip CurrencyChange;

    public AudioClip DragItem;

    public AudioClip DropdownCollapse;

    public AudioClip DropdownExpand;

    public AudioClip DropItem;

    public AudioClip EmailRecieve;

    public AudioClip EmailSend;

    public AudioClip ErrorHard;

    public AudioClip ExpandItem;

    public AudioClip FormSubmit;

    public AudioClip GameDefeat;

    public AudioClip GameLevelUp;

    public AudioClip InstantiateClothing;

    public AudioClip InstantiateItem;

    public AudioClip InstantMessageNew;

    public AudioClip InstantMessageRecieve;

    public AudioClip InstantMessageSend;

    public AudioClip InventoryRecieved;

    public AudioClip NotificationError;

    public AudioClip NotificationWarning;

    public AudioClip OnlineStatusChange;

    public AudioClip OpenWindow;

    public AudioClip PopupNeutral;

    public AudioClip PopupWarning;

    public AudioClip PurchaseCurrency;

    public AudioClip QuestObtain;

    public AudioClip QuestStepProgress;

    public AudioClip QuestTurnIn;

    public AudioClip SelectFocus;

    public AudioClip SocialGiftGive;

    public AudioClip SocialGiftRecieve;

    public AudioClip TeleportLocal;

    public AudioClip TeleportWorld;

    public AudioClip TextInput;

    // Other good uncategorised FX

    public AudioClip AvatarJoin;

    public AudioClip AvatarLeave;

    #endregion

    #region Internal Variables

    /// <summary>
    /// Each field holds the source built for the clip of the same name above. It stays null when
    /// that clip is unassigned, which is why every Play method checks for null first.
    /// </summary>
    private AudioSource _instanceButtonClick;

    private AudioSource _instanceCheckboxTick;

    private AudioSource _instanceCheckboxUntick;

    private AudioSource _instanceCloseWindow;

    private AudioSource _instanceCollapseItem;

    private AudioSource _instanceCollectItem;

    private AudioSource _instanceCurrencyChange;

    private AudioSource _instanceDragItem;

    private AudioSource _instanceDropdownCollapse;

    private AudioSource _instanceDropdownExpand;

    private AudioSource _instanceDropItem;

    private AudioSource _instanceEmailRecieve;

    private AudioSource _instanceEmailSend;

    private AudioSource _instanceErrorHard;

    private AudioSource _instanceExpandItem;

    private AudioSource _instanceFormSubmit;

    private AudioSource _instanceGameDefeat;

    private AudioSource _instanceGameLevelUp;

    private AudioSource _instanceInstantiateClothing;

    private AudioSource _instanceInstantiateItem;

    private AudioSource _instanceInstantMessageNew;

    private AudioSource _instanceInstantMessageRecieve;

    private AudioSource _instanceInstantMessageSend;

    private AudioSource _instanceInventoryRecieved;

    private AudioSource _instanceNotificationError;

    private AudioSource _instanceNotificationWarning;

    private AudioSource _instanceOnlineStatusChange;

    private AudioSource _instanceOpenWindow;

    private AudioSource _instancePopupNeutral;

    private AudioSource _instancePopupWarning;

    private AudioSource _instancePurchaseCurrency;

    private AudioSource _instanceQuestObtain;

    private AudioSource _instanceQuestStepProgress;

    private AudioSource _instanceQuestTurnIn;

    private AudioSource _instanceSelectFocus;

    private AudioSource _instanceSocialGiftGive;

    private AudioSource _instanceSocialGiftRecieve;

    private AudioSource _instanceTeleportLocal;

    private AudioSource _instanceTeleportWorld;

    private AudioSource _instanceTextInput;

    private AudioSource _instanceAvatarJoin;

    private AudioSource _instanceAvatarLeave;

    #endregion

    #region Methods

    /// <summary>
    /// Each Awake overwrites Instance, so if several managers are in the scene, Instance points to
    /// whichever woke last.
    /// </summary>
    public void Awake()
    {
        Instance = this;
        // Setup runs during Awake, so clips must already be assigned in the inspector; a clip
        // assigned later gets no source until Setup is called again.
        Setup();
    }

    /// <summary>
    /// Setup can be called again because InitialiseSource skips sources that already exist. A
    /// repeat call only creates sources for clips assigned since the previous call.
    /// </summary>
    protected void Setup()
    {
        InitialiseSource(ref _instanceButtonClick, ButtonClick);
        InitialiseSource(ref _instanceCheckboxTick, CheckboxTick);
        InitialiseSource(ref _instanceCheckboxUntick, CheckboxUntick);
        InitialiseSource(ref _instanceCloseWindow, CloseWindow);
        InitialiseSource(ref _instanceCollapseItem, CollapseItem);
        InitialiseSource(ref _instanceCollectItem, CollectItem);
        InitialiseSource(ref _instanceCurrencyChange, CurrencyChange);
        InitialiseSource(ref _instanceDragItem, DragItem);
        InitialiseSource(ref _instanceDropdownCollapse, DropdownCollapse);
        InitialiseSource(ref _instanceDropdownExpand, DropdownExpand);
        InitialiseSource(ref _instanceDropItem, DropItem);
        InitialiseSource(ref _instanceEmailRecieve, EmailRecieve);
        InitialiseSource(ref _instanceEmailSend, EmailSend);
        InitialiseSource(ref _instanceErrorHard, ErrorHard);
        InitialiseSource(ref _instanceExpandItem, ExpandItem);
        InitialiseSource(ref _instanceFormSubmit, FormSubmit);
        InitialiseSource(ref _instanceGameDefeat, GameDefeat);
        InitialiseSource(ref _instanceGameLevelUp, GameLevelUp);
        InitialiseSource(ref _instanceInstantiateClothing, InstantiateClothing);
        InitialiseSource(ref _instanceInstantiateItem, InstantiateItem);
        InitialiseSource(ref _instanceInstantMessageNew, InstantMessageNew);
        InitialiseSource(ref _instanceInstantMessageRecieve, InstantMessageRecieve);
        InitialiseSource(ref _instanceInstantMessageSend, InstantMessageSend);
        InitialiseSource(ref _instanceInventoryRecieved, InventoryRecieved);
        InitialiseSource(ref _instanceNotificationError, NotificationError);
        InitialiseSource(ref _instanceNotificationWarning, NotificationWarning);
        InitialiseSource(ref _instanceOnlineStatusChange, OnlineStatusChange);
        InitialiseSource(ref _instanceOpenWindow, OpenWindow);
        InitialiseSource(ref _instancePopupNeutral, PopupNeutral);
        InitialiseSource(ref _instancePopupWarning, PopupWarning);
        InitialiseSource(ref _instancePurchaseCurrency, PurchaseCurrency);
        InitialiseSource(ref _instanceQuestObtain, QuestObtain);
        InitialiseSource(ref _instanceQuestStepProgress, QuestStepProgress);
        InitialiseSource(ref _instanceQuestTurnIn, QuestTurnIn);
        InitialiseSource(ref _instanceSelectFocus, SelectFocus);
        InitialiseSource(ref _instanceSocialGiftGive, SocialGiftGive);
        InitialiseSource(ref _instanceSocialGiftRecieve, SocialGiftRecieve);
        InitialiseSource(ref _instanceTeleportLocal, TeleportLocal);
        InitialiseSource(ref _instanceTeleportWorld, TeleportWorld);
        InitialiseSource(ref _instanceTextInput, TextInput);
        InitialiseSource(ref _instanceAvatarJoin, AvatarJoin);
        InitialiseSource(ref _instanceAvatarLeave, AvatarLeave);
    }

    /// <summary>
    /// Initialises the source.
    /// </summary>
    /// <param name="audioSource">The audio source.</param>
    /// <param name="clip">The clip.</param>
    private void InitialiseSource(ref AudioSource audioSource, AudioClip clip)
    {
        // An existing source is kept as it is, so changing the inspector clip afterwards does not
        // change the clip on that source.
        if (audioSource != null)
        {
            return;
        }

        // An unassigned clip creates no container, and the field stays null.
        if (clip == null)
        {
            return;
        }

        GameObject go = new GameObject("UI Audio Container");
        // Parenting the container under the manager ties it to the manager's hierarchy, so
        // destroying the manager also destroys every container.
        go.transform.parent = transform;

        audioSource = go.AddComponent<AudioSource>();
        // A spatialBlend of 0 makes the source fully 2D, so UI sounds play at the same loudness
        // wherever the listener is.
        audioSource.spatialBlend = 0f;
        audioSource.clip = clip;
        // If UIMixer is unassigned, the source outputs straight to the listener and bypasses any
        // mixer volume parameter.
        audioSource.outputAudioMixerGroup = UIMixer;
    }
    #endregion

    #region Utils

    // Stops every sound playing in the scene.
    public static void StopAllSounds()
    {
        // FindObjectsOfType only returns components on active objects, so sources on inactive
        // objects are not stopped. Music, ambient and sources owned by other components are
        // stopped along with the UI containers.
        foreach (AudioSource source in FindObjectsOfType<AudioSource>())
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Plays the chat new message from new source.
    /// </summary>
    public void PlayChatNewMessageFromNewSource()
    {
        if (_instanceInstantMessageNew != null)
        {
            // A source plays one clip at a time, so calling this again while it is still playing
            // restarts the sound from the beginning.
            _instanceInstantMessageNew.Play();
        }
    }

    /// <summary>
    /// Plays the chat new message.
    /// </summary>
    public void PlayChatNewMessage()
    {
        if (_instanceInstantMessageRecieve != null)
        {
            _instanceInstantMessageRecieve.Play();
        }
    }

    /// <summary>
    /// Plays the avatar joined.
    /// </summary>
    public void PlayAvatarJoinRegion()
    {
        if (_instanceAvatarJoin != null)
        {
            _instanceAvatarJoin.Play();
        }
    }

    /// <summary>
    /// Sets the volume. 
    /// Volume here is expected in terms of 0 - 2
    /// </summary>
    /// <param name="volume">The volume.</param>
    /// <param name="value">The value.</param>
    public void SetVolume(AudioVolume volume, float value)
    {
        // Lerp clamps its factor to 0–1, so 0 gives -70 dB, 0.5 gives -35 dB and 1 gives 0 dB, and
        // any negative value also gives -70 dB.
        float result = Mathf.Lerp(-70.0f, 0.0f, value);

        if (value > 1.0f)
        {
            // Above 1 the value becomes a boost instead: 1.1 gives 10 dB and 1.2 gives 20 dB, and
            // every value from 1.2 up to 2 is clamped to 20 dB.
            result = Mathf.Clamp(100.0f * (value - 1.0f), 0, 20);
        }

        bool success;
        // Only these five AudioVolume values are handled; any other value writes nothing to the
        // mixer.
        switch (volume)
        {
            case AudioVolume.Ambient:
                success = Mixer.SetFloat(AmbientKey, result);
                break;
            case AudioVolume.Music:
                success = Mixer.SetFloat(MusicKey, result);
                break;
            case AudioVolume.SFX:
                success = Mixer.SetFloat(SFXKey, result);
                break;
            case AudioVolume.UI:
                success = Mixer.SetFloat(UIKey, result);
                break;
            case AudioVolume.VOIP:
                success = Mixer.SetFloat(VOIPKey, result);
                break;
        }
    }
    #endregion
}
