/*
 * Result of a login check: error text, login flag, platform and player ID.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class LoginCheck
{
    public string Error;
    public bool IsLogin;
    public string Platform;
    public int PlayerID;
}
