/*
 * Stores desktop, web and mobile platform flags with an exclusion mode that defaults to
 * AllPlatformsExcept.
 */
using UnityEngine;

#pragma warning disable

public class ExcludeObjectBaseInternal : MonoBehaviour
{
    [Header("Platforms")]
    public bool Desktop;
    public bool Web;
    public bool Mobile;
    [Header("Mode")]
    public ExclusionBehaviour Mode = ExclusionBehaviour.AllPlatformsExcept;

    public void Apply()
    {

    }
}
