/*
 * One user image with thumbnail and full URLs, a comment count and the comment messages.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class UserImage
{
    public int Id;

    public string Name;

    public string Thumburl;

    public string Url;

    public int CommentsNumber;

    public MailMessage[] Comments;
}
