/// <summary>
/// Read state of a mail, as the server names it.
/// </summary>
public enum MailStatus
{
    send_unread,
    send_read
}

/// <summary>
/// Kind of a mail, as the server names it.
/// </summary>
public enum MailType
{
    genericmessage
}
