/*
 * An empty serializable enum that declares no named values beyond the default 0.
 */
using System;

[Serializable]
public enum ExtendedMessageType
{
}
