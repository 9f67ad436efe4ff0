using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// A page of a user's album images (count from offset), newest first.
        /// </summary>
        internal static void GetUserImages(Action<UserImageList> onImages, uint userId, int offset, int count)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            form.AddField("offset", offset);
            form.AddField("count", count);
            Request<UserImageList>("album/images/", form, onImages, null);
        }

        internal static void GetUserImageComments(int imageId, int count, int offset, Action<ImageCommentList> onComments)
        {
            WWWForm form = new WWWForm();
            form.AddField("image", imageId);
            form.AddField("offset", offset);
            form.AddField("count", count);
            Request<ImageCommentList>("album/comments/", form, onComments, null);
        }

        /// <summary>
        /// Deletes a comment of an image (the image's owner or the comment's writer may).
        /// </summary>
        internal static void DeleteOneComment(Action<GenericResponse> callback, int commentId, int imageId)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", commentId);
            form.AddField("image", imageId);
            Request<GenericResponse>("album/comment/delete/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        internal static void GetUserAchievements(Action<AchievementsResponse> onAchievements, uint userId)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userId.ToString());
            Request<AchievementsResponse>("achievements/", form, onAchievements, null);
        }

        // Awards an achievement to the user; the answer is the achievement when newly awarded, an empty one (ID 0) when held already.
        internal static void AwardAchievement(int id, Action<Achievement> onAwarded)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", id);
            Request<Achievement>("achievements/award/", form, onAwarded, null);
        }

        // Deletes the user's own album images (ids comma separated).
        internal static void DeleteImages(string imageIds, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("ids", imageIds);
            Request<GenericResponse>("album/images/delete/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }
    }
}
