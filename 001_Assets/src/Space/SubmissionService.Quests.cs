using System;
using System.Threading;
using UnityEngine;

public static partial class SubmissionService
{
    [Serializable]
    private class ReservedQuest
    {
        public int id;
    }

    // Reserves a new quest ID on the curator; 0 (none reserved) when it can't be reached.
    public static int GetQuestID()
    {
        var http = new WWW(ApiUrl + "quests/reserve");
        while (!http.isDone)
            Thread.Sleep(100);
        var res = string.IsNullOrEmpty(http.error) ? JsonUtility.FromJson<ReservedQuest>(http.text) : null;
        if (res == null || res.id == 0)
            Debug.LogError("No quest ID could be reserved: " + (http.error ?? http.text));
        return res == null ? 0 : res.id;
    }
}
