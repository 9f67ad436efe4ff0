/*
 * Holds one avatar's networked state and tracks which fields changed, so that only those need
 * sending. Each setter compares the new value with the current one and sets a bit in Includes only
 * on a change. ReadFrom and FromDictionary feed incoming message keys through those setters, and
 * ToDictionary writes either the flagged fields or all of them and then clears Includes. Message
 * keys are 0 for the id, 1 position, 2 rotation, 3 velocity, 4 username, 9 move mode and 12 title.
 * NotificationMsg defers displaying a notice through ActionPump.
 */
using System;
using System.Collections.Generic;
using App;

[Serializable]
public class AvatarUpdate
{
    /// <summary>
    /// One bit per optional field in Includes; the id has none, because ToDictionary always writes
    /// it.
    /// </summary>
    const short AvatarUsernameIncluded = 1 << 0;
    const short AvatarTitleIncluded = 1 << 1;
    const short AvatarPositionIncluded = 1 << 2;
    const short AvatarRotationIncluded = 1 << 3;
    const short AvatarVelocityIncluded = 1 << 4;
    const short AvatarMoveModeIncluded = 1 << 5;

    public uint AvatarID { get; set; }

    /// <summary>
    /// A bitmask of the fields changed since the last ToDictionary; for example, 0b000101 means
    /// username and position.
    /// </summary>
    public short Includes;

    private string _username;
    internal string Username
    {
        get
        {
            return _username;
        }
        set
        {
            if (_username != value)
            {
                _username = value;
                Includes |= AvatarUsernameIncluded;
            }
        }
    }

    private string _title;
    internal string Title
    {
        get
        {
            return _title;
        }
        set
        {
            if (_title != value)
            {
                _title = value;
                Includes |= AvatarTitleIncluded;
            }
        }
    }

    private float[] _position = new float[3];
    internal float[] Position
    {
        get
        {
            return _position;
        }
        set
        {
            // The new array must hold at least three values. The reference itself is stored, so
            // later writes into that array change Position without setting the bit. Setting zeros
            // on a fresh instance marks nothing, because the field starts as zeros.
            if ((_position[0] != value[0]) || (_position[1] != value[1]) || (_position[2] != value[2]))
            {
                _position = value;
                Includes |= AvatarPositionIncluded;
            }
        }
    }

    private float[] _rotation = new float[4];
    internal float[] Rotation
    {
        get
        {
            return _rotation;
        }
        set
        {
            // Four values are compared, and the field starts as four zeros.
            if ((_rotation[0] != value[0]) || (_rotation[1] != value[1]) || (_rotation[2] != value[2]) || (_rotation[3] != value[3]))
            {
                _rotation = value;
                Includes |= AvatarRotationIncluded;
            }
        }
    }

    private float[] _velocity = new float[3];
    internal float[] Velocity
    {
        get
        {
            return _velocity;
        }
        set
        {
            if ((_velocity[0] != value[0]) || (_velocity[1] != value[1]) || (_velocity[2] != value[2]))
            {
                _velocity = value;
                Includes |= AvatarVelocityIncluded;
            }
        }
    }

    /// <summary>
    /// Starts at 1, so a message carrying 1 marks nothing on a new instance.
    /// </summary>
    private byte _moveMode = 1;
    internal byte MoveMode
    {
        get
        {
            return _moveMode;
        }
        set
        {
            if (_moveMode != value)
            {
                _moveMode = value;
                Includes |= AvatarMoveModeIncluded;
            }
        }
    }

    /// <summary>
    /// Reads the x component of Velocity.
    /// </summary>
    internal float Vertical
    {
        get
        {
            return Velocity[0];
        }
    }

    /// <summary>
    /// Reads the z component of Velocity.
    /// </summary>
    internal float Horizontal
    {
        get
        {
            return Velocity[2];
        }
    }

    /// <summary>
    /// Builds a new array on each call; besides the keys that ReadFrom and ToDictionary handle, it
    /// lists 7, 8, 10 and 11.
    /// </summary>
    internal static byte[] UsedProperties
    {
        get
        {
            return new byte[]
            {
                0, // AvatarID
                1, // Position
                2, // Rotation
                3, // Velocity
                4, // Username
                9, // MoveMode
                10,
                11,
                7,
                8,
                12, // Title
            };
        }
    }

    private void NoUpdatesRequired()
    {
        Includes = 0;
    }

    // incoming data
    // we check whether they exist, since not every update contains the full refresh....
    internal void ReadFrom(IDictionary<object, object> message)
    {
        // Values go through the setters, so a field counts as changed only if it differs from what
        // this instance already holds.
        if (message.ContainsKey(0))
        {
            // Key 0 must be a boxed int, because unboxing straight to uint would throw; a negative
            // int wraps, so -1 becomes 4294967295.
            AvatarID = (uint)((int)message[0]);
        }
        if (message.ContainsKey(1))
        {
            Position = (float[])message[1];
        }
        if (message.ContainsKey(2))
        {
            Rotation = (float[])message[2];
        }
        if (message.ContainsKey(3))
        {
            Velocity = (float[])message[3];
        }
        if (message.ContainsKey(4))
        {
            Username = (string)message[4];
        }
        if (message.ContainsKey(12))
        {
            Title = (string)message[12];
        }
        if (message.ContainsKey(9))
        {
            MoveMode = (byte)message[9];
        }
    }

    internal static AvatarUpdate FromDictionary(IDictionary<object, object> message)
    {
        // Reads the same keys as ReadFrom, but into a fresh instance, so every field arriving with
        // a non-default value gets its bit set.
        AvatarUpdate av = new AvatarUpdate();
        if (message.ContainsKey(0))
        {
            av.AvatarID = (uint)((int)message[0]);
        }
        if (message.ContainsKey(1))
        {
            av.Position = (float[])message[1];
        }
        if (message.ContainsKey(2))
        {
            av.Rotation = (float[])message[2];
        }
        if (message.ContainsKey(3))
        {
            av.Velocity = (float[])message[3];
        }
        if (message.ContainsKey(4))
        {
            av.Username = (string)message[4];
        }
        if (message.ContainsKey(12))
        {
            av.Title = (string)message[12];
        }
        if (message.ContainsKey(9))
        {
            av.MoveMode = (byte)message[9];
        }
        return av;
    }

    // convert to format suitable for sending across the network
    // "partial" if we are updating those that have changed, or full if we are sending updates for those that haven't
    internal VariableHashtable ToDictionary(bool partial)
    {
        VariableHashtable table = new VariableHashtable();
        // The id is written whatever the value of partial.
        table[0] = (int)AvatarID;
        // With partial set and Includes flagging position and username, the table holds only keys
        // 0, 1 and 4.
        if (!partial || ((Includes & AvatarPositionIncluded) > 0))
        {
            table[1] = Position;
        }
        if (!partial || ((Includes & AvatarRotationIncluded) > 0))
        {
            table[2] = Rotation;
        }
        if (!partial || ((Includes & AvatarVelocityIncluded) > 0))
        {
            table[3] = Velocity;
        }
        if (!partial || ((Includes & AvatarUsernameIncluded) > 0))
        {
            table[4] = Username;
        }
        if (!partial || ((Includes & AvatarMoveModeIncluded) > 0))
        {
            table[9] = MoveMode;
        }
        if (!partial || ((Includes & AvatarTitleIncluded) > 0))
        {
            table[12] = Title;
        }
        // Because the bits are cleared here, a second partial call with no new changes returns
        // only the id.
        NoUpdatesRequired();
        return table;
    }
    internal static bool HasAvatarId(IDictionary<object, object> msg)
    {
        // Only the presence of key 0 is checked, not its type.
        if (msg.ContainsKey(0))
        {
            return true;
        }
        return false;
    }

    internal static byte WalkModeCode = 20;
    internal static byte RunModeCode = 21;
}

[Serializable]
public class ExtendedMessage
{
    public string Name;

    public string Message;
    public uint Sender;
    public ExtendedMessageType Type;
}

[Serializable]
public class NotificationMsg
{
    public uint Sender;
    public string Name;
    public NotificationMsgType Type;

    public string Message;
    public string Value; 

    public static void ProcessNotification(object n)
    {
        // The object is cast with as and handled later through ActionPump.Post; only MailReceived
        // shows a notice, and any other type does nothing.
        NotificationMsg notif = n as NotificationMsg;
        ActionPump.Post(() =>
        {
            switch (notif.Type)
            {
                case NotificationMsgType.MailReceived:
                    HintManager.DisplayNotice(ValviVik.Teldevik.Utility.Translation.Get("GeneralNotification"), ValviVik.Teldevik.Utility.Translation.Get("MailReceived"), Constants.NoticeType.Info);

                    break;
            }
        });
    }

    private static int String2Int(string x)
    {
        // Returns 0 for null, empty or unparsable text, and logs a warning when parsing fails.
        int ret = 0;
        if (!string.IsNullOrEmpty(x))
        {
            try
            {
                ret = Int32.Parse(x);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("NotificationMsg - ProcessNotification String2Int exception caught: " + e);
            }
        }
        return ret;
    }
}
