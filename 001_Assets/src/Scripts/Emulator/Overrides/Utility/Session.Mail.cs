// The user's mailbox as last loaded (its NewMail count drives the mailbox's new-mail animation).
public static partial class Session
{
    public static MailBox Mail;
}
