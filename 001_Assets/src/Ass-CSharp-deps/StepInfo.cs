/*
 * One quest step with type, value, background, hint and position text.
 */
using System;

[Serializable]
public class StepInfo
{
    public int ID;

    public string Name;

    public int Type;

    public int Value;

    public string Description;

    public int BackgroundID;

    public string Hint;

    public string Position;
}
