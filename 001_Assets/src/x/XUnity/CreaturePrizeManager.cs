using System;
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;

public static class CreaturePrizeManager
{
    /// <summary>
    /// Utility that tracks a record of all pet prizes we just issued.
    /// </summary>
    private class PrizeRecord
    {
        public float Timestamp;

        public uint OtherPlayer;

        public uint OtherPet;

        public uint MyPet;
    }

    private static readonly List<PrizeRecord> _history = new List<PrizeRecord>();

    public static void Initialise()
    {
    }

    /// <summary>
    /// Determine whether this transfer is eligible to issue prizes to us
    /// By 'us' we mean this pet.
    /// </summary>
    public static bool Eligible(uint otherPlayer, uint otherPet, uint myPet)
    {
        if(otherPlayer == Session.AvatarID) return false;
        if(_history.Any(record => record.OtherPlayer == otherPlayer)) return false;
        if(_history.Any(record => record.OtherPet == otherPet)) return false;
        if(_history.Any(record => record.OtherPlayer == Session.AvatarID && record.OtherPet == myPet)) return false;
        if(_history.Any(record => record.MyPet == otherPet)) return false;
        return true;
    }

    public static void IssuePetReward(uint otherPlayer, uint otherPet, uint myPet, Action<GameReward> onReward)
    {
        _history.Add(new PrizeRecord() {
            Timestamp = Time.time,
            OtherPlayer = otherPlayer,
            OtherPet = otherPet,
            MyPet = myPet
        });
        AppBootstrap.IssuePrize(99307, 165, onReward);
    }
}
