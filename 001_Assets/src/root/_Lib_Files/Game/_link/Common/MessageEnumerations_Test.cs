/*
 * Names a message channel by player ID and channel number. The pair packs into one 64-bit value,
 * channel in the high 32 bits and player in the low 32, and from there into 8 bytes. Equality and
 * hashing use only those two fields and ignore HasSet. Mine is true for the local session's
 * avatar, or always while player search is allowed.
 */
#region Using directives

using System;

#endregion

[System.Serializable]
public struct MessageChannel
{
    public UInt32 PlayerID;

    public UInt32 Channel;

    public bool HasSet;

    /// <summary>
    /// Is this from my client?
    /// </summary>
    public bool Mine
    {
        get
        {
            if (App.WorldManager.allowPlayerSearch)
                return true;

            return PlayerID == Session.AvatarID;
        }
    }

    public override int GetHashCode()
    {
        // Multiplication binds before XOR; PlayerID 1 and Channel 2 give 397 ^ 2 = 399.
        return (int) this.PlayerID * 397 ^ (int) this.Channel;
    }

    public override bool Equals(object obj)
    {
        if (obj is MessageChannel)
        {
            MessageChannel c = (MessageChannel) obj;
            return c.Channel == this.Channel && c.PlayerID == this.PlayerID;
        }

        return false;
    }

    public override string ToString()
    {
        return "{P:" + this.PlayerID + "|C:" + this.Channel + "}";
    }

    public static implicit operator MessageChannel(ulong intval)
    {
        // Setting HasSet here means a round trip through ulong always marks the channel as set;
        // 0x0000000200000005 gives Channel 2, PlayerID 5.
        return new MessageChannel {Channel = (uint) ((intval >> 32) & 0xFFFFFFFF), PlayerID = (uint) (intval & 0xFFFFFFFF), HasSet = true};
    }

    public static implicit operator ulong(MessageChannel channel)
    {
        return (((ulong) channel.Channel) << 32) | channel.PlayerID;
    }

    public static implicit operator byte[] (MessageChannel channel)
    {
        // BitConverter uses the machine's byte order, and the reverse conversion reads the first 8
        // bytes the same way.
        return BitConverter.GetBytes((ulong) channel);
    }

    public static implicit operator MessageChannel(byte[] channel)
    {
        return (MessageChannel) BitConverter.ToUInt64(channel, 0);
    }
}
