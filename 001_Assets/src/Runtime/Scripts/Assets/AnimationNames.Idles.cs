using System;
using System.Linq;

namespace App
{
    partial class AnimationNames
    {
        // The idle states of a gender's skeleton: the clips of the avatar animation set named idle..., lower case for the
        // female skeleton (as "walking"), capitalised for the male one (as "WalkFwd"), either when the gender is unknown.
        internal static string[] GetIdlesForGender(Gender gender)
        {
            AnimationManager set = AssetLoader.LoadResourceAsset<AnimationManager>("Prefabs/Avatars/Animations");
            // A missing set or clip list gives an empty array, never null.
            if (set == null || set.SourceClips == null)
                return new string[0];
            // Ordinal matching separates "idle_a" (female) from "Idle_b" (male). An unknown gender
            // ignores case and gets both.
            return set.SourceClips.Select(clip => clip.name).Where(name => gender == Gender.Female ? name.StartsWith("idle", StringComparison.Ordinal)
                : gender == Gender.Male ? name.StartsWith("Idle", StringComparison.Ordinal) : name.StartsWith("idle", StringComparison.OrdinalIgnoreCase)).ToArray();
        }
    }
}
