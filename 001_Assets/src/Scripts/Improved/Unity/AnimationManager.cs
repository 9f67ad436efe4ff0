/*
 * Loads one AnimationManager asset from resources on first use and serves its clips by name. Get
 * returns one clip, and AddAllAnimations adds every clip to a legacy Animation component. Both
 * call Initialise lazily.
 */
using System;
using System.Linq;
using UnityEngine;


[Obsolete("AnimationWatcher is a disaster and needs to be removed.")]
public class AnimationWatcher
{
}


public class AnimationManager : ScriptableObject
{
    private static AnimationManager instance;

    private static bool initialised;
    public AnimationClip[] SourceClips;

    public static AnimationClip Get(string name)
    {
        if (!initialised)
            Initialise();

        // First throws if no clip's name equals the given name exactly.
        return instance.SourceClips.First(pr => (pr.name == name));
    }

    [Obsolete("Use the MecanimControl variant instead")]
    public static void AddAllAnimations(Animation component)
    {
        if (!initialised)
            Initialise();

        foreach (var clip in instance.SourceClips)
        {
            component.AddClip(clip, clip.name);
        }
    }

    private static void Initialise()
    {
        initialised = true;
        instance = App.AssetLoader.LoadResourceAsset<AnimationManager>("Prefabs/Avatars/Animations");
    }
}
