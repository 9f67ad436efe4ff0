/*
 * Preview harness: on start it finds the scene's AvatarEffectBaseInternal, marks it participating,
 * shows AvatarB only when the effect has more than one participant, and passes both avatars to it.
 * OnGUI prints elapsed time.
 */
using UnityEngine;

[AddComponentMenu("")]
public class EffectPreviewerBaseInternal : MonoBehaviour
{
	public Transform AvatarA;
    public Transform AvatarB;

    public void Start()
	{
        AvatarEffectBaseInternal Effect = GameObject.FindObjectOfType<AvatarEffectBaseInternal>();
        Effect.Participating = true;
        AvatarB.gameObject.SetActive(Effect.Participants > 1);

        Effect.SetParameters(AvatarA, AvatarB);
	}

    public void OnGUI()
    {
        GUI.Label(new Rect(20, 20, 200, 40), "Time: " + Time.time);
    }
}
