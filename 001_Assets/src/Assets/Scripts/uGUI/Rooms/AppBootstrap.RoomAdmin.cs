using System;
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        private static void RoomCall(string call, WWWForm form, Action<GenericResponse> callback)
        {
            Request<GenericResponse>(call, form, r => { if (callback != null) callback(r); }, e => { if (callback != null) callback(new GenericResponse { Code = 0, Message = e }); });
        }

        /// <summary>
        /// Saves a room's name, description, access (AccessType), spawn limit (0 nobody, 1 admins, else the count) and voice (0 off, 1 admins, 2 all).
        /// </summary>
        internal static void SetRoomInfo(int roomId, string name, string description, int access, int spawnLimit, int voip, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("room", roomId);
            form.AddField("name", name.Trim());
            form.AddField("description", description ?? "");
            form.AddField("access", access);
            form.AddField("spawnlimit", spawnLimit);
            form.AddField("voip", voip);
            RoomCall("room/info/update/", form, callback);
        }

        /// <summary>
        /// Gives a player a role in a room: the user may ask to join (Request) for himself; admins set the others' roles.
        /// </summary>
        internal static void SetRoomMemberRole(int roomId, int playerId, MemberRole role, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("room", roomId);
            form.AddField("id", playerId);
            form.AddField("role", (int)role);
            RoomCall("room/member/role/", form, callback);
        }

        internal static void UpdateRoomMemberRole(int roomId, int memberId, MemberRole role, Action<GenericResponse> callback)
        {
            SetRoomMemberRole(roomId, memberId, role, callback);
        }

        internal static void RemoveRoomMemberRole(int roomId, int memberId, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("room", roomId);
            form.AddField("id", memberId);
            RoomCall("room/member/remove/", form, callback);
        }

        /// <summary>
        /// Disables (0) or enables (1) the user's room, or deletes it (-1).
        /// </summary>
        internal static void UpdateRoomAccess(int roomId, int access, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("room", roomId);
            form.AddField("access", access);
            RoomCall("room/access/", form, callback);
        }
    }
}
