/*
 * Draws the Comment attribute's text above a field, as a plain label when NoBox is set and
 * otherwise as an info help box, at the attribute's Size height.
 */
using UnityEditor;
using UnityEngine;

[CustomPropertyDrawer(typeof(Comment))]
class CommentDrawer : DecoratorDrawer
{
    public Comment Comment
    {
        get { return (Comment)attribute; }
    }

    public override void OnGUI(Rect position)
    {
        if (Comment.NoBox)
        {
            EditorGUI.LabelField(position, Comment.Text);
            return;
        }

        EditorGUI.HelpBox(position, Comment.Text, MessageType.Info);
    }

    public override float GetHeight()
    {
        return Comment.Size;
    }
}
