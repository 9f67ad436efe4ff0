/*
 * Defines queued instructions, each holding a data string and a target string, that can run,
 * serialize themselves and say whether another instruction replaces them. The delete instruction
 * destroys the networked object registered under its data key.
 */
#pragma warning disable 1591
using UnityEngine;

public abstract class InstructionBase
{
    internal string Data;

    internal string Target;

    public abstract void Execute();

    public abstract string Serialize();

    public abstract bool IsSupercededBy(InstructionBase instruction);

    public InstructionBase(string data, string target)
    {
        Data = data;
        Target = target;
    }
}

public class InstructionDelete : InstructionBase
{
    public InstructionDelete(string data, string target) : base(data, target)
    {
    }

    /// <summary>
    /// Any instruction with the same target supersedes this one, whatever its kind or data.
    /// </summary>
    public override bool IsSupercededBy(InstructionBase instruction)
    {
        if (instruction.Target == Target)
            return true;

        return false;
    }

    public override void Execute()
    {
        // Checking the key first means an unknown key does nothing instead of throwing.
        if (NetworkedBehaviour.Instance.NetworkedBehaviours.ContainsKey(Data))
        {
            Object.Destroy(NetworkedBehaviour.Instance.NetworkedBehaviours[Data]);
        }
    }

    public override string Serialize()
    {
        return Data;
    }
}
