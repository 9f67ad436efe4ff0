/*
 * Reward definition read from XML, plus editor-only type, icon and description fields.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRootAttribute]
public class GameReward
{
    public int RewardID;
    public string RewardName;
    public int GameID;
    public int RewardType;
    public int RewardValue;
    public int CoolDownTime;
    [Multiline(3)]
    public string Data;

    //These are for the editor only.
    public GameRewardType TypeForEditor;
    public string RewardIcon;
    public string RewardDescription;

    //Reward types.
    public enum GameRewardType
    {
        /// <summary>
        /// Values are explicit, so an int such as RewardType maps to a named member only when it is
        /// 7, 8 or 9.
        /// </summary>
        SILVER = 7,
        GAMEITEM = 8,
        GOLD = 9
    }

}

[Serializable]
public class GameRewardList
{
    /// <summary>
    /// Each reward is a repeated GameRewards element directly under the root, with no wrapper.
    /// </summary>
    [XmlElementAttribute("GameRewards")]
    public GameReward[] GameRewards;
}
