/*
 * Serializable pair of a country's numeric ID and its name.
 */
using System;

[Serializable]
public class Country
{
    public int ID;

    public string Name;
}
