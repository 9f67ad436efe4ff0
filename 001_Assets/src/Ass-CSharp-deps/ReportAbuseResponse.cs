/*
 * Abuse-report reply with a lowercase iskick int and a message.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ReportAbuseResponse
{
     public int iskick;
     public string message;
}
