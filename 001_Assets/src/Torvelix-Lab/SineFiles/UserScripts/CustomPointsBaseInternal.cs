/*
 * Each of the three public award methods posts the same fixed points notice through HintManager.
 */
using UnityEngine;
using ValviVik.Teldevik.Utility;
using App;

/*
 * Customisable points and badges in user's live quests!
 */

public class CustomPointsBaseInternal : MonoBehaviour {

	public CustomPointsBaseInternal()
	{
	}

    public void AwardPoints1()
    {
        HintManager.PostNotice(@"Points Awarded", @"You got 100 points (and silver!)", Constants.NoticeType.Info);
    }

    public void AwardPoints2()
    {
        HintManager.PostNotice(@"Points Awarded", @"You got 100 points (and silver!)", Constants.NoticeType.Info);
    }

    public void AwardPoints3()
    {
        HintManager.PostNotice(@"Points Awarded", @"You got 100 points (and silver!)", Constants.NoticeType.Info);
    }

    /// <summary>
    /// Has an empty body, so calling it has no effect.
    /// </summary>
    public void AwardBadge()
    {
    }
}
