/*
 * Mailbox of repeated Message elements under a Messages root.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("Messages")]
public class MailBox
{
    [XmlElementAttribute("Message")]
    public MailMessage[] Messages;

    public int NewMail
    {
        get
        {
            // A null or empty list gives 0; otherwise only messages with status send_unread are
            // counted.
            if (Messages == null || Messages.Length == 0)
            {
                return 0;
            }
            return Messages.Where(t => t.Status == MailStatus.send_unread).Count();
        }
    }
}
