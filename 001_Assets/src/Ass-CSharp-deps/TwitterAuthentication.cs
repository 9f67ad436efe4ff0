/*
 * Authorization reply in which IsAuthorized is kept as a string, not a bool.
 */
using System;

[Serializable]
public class TwitterAuth
{
    public string IsAuthorized;
}
