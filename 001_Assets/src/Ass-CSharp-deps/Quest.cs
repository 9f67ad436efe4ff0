/*
 * One quest with its steps and the ID of the step the player is currently on.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class Quest
{
    public int QuestID;

    public string Name;

    public string Description;

    public int RewardID;

    public int RewardValue;

    public int Status;

    public int StepNumber;

    public int BackgroundID;

    public string BackgroundName;

    public string DependencyIDs;

    public int Type;

    /// <summary>
    /// Read from a CurrentStep element; CurrentStepInfo looks this ID up in StepArray.
    /// </summary>
    [XmlElementAttribute("CurrentStep")]
    public int CurrentStepID;

    [XmlArrayItemAttribute("Step")]
    [XmlArrayAttribute("Steps")]
    public StepInfo[] StepArray;

    public string Additional;

    public int AchievementID = 0;

    public StepInfo CurrentStepInfo
    {
        get
        {
            // Linear search returning the first step whose ID matches, or null if none does; a
            // null StepArray throws here because Length is read first.
            for (int i = 0; i < StepArray.Length;i++)
            {
                if (StepArray[i].ID == CurrentStepID)
                {
                    return StepArray[i];
                }
            }

            return null;
        }
    }



}
