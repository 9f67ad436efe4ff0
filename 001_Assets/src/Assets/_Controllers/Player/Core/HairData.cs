using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class HeadDescription
{
    public string Name;
    public Gender Gender;
    public Texture2D Texture;
    public Vector3[] Vertices;
    public Mesh BaseMesh;
}

[Serializable]
public class HeadResult
{
    public Mesh Mesh;
    public Texture2D Texture;
}

[Serializable]
public class HeadData : ScriptableObject
{
    public HeadDescription[] Heads;
    public GameObject BaseHeadMale;
    public GameObject BaseHeadFemale;

    private static HeadData Data;

    static void CheckData()
    {
        if (Data == null)
            Data = Resources.Load<HeadData>("HeadData");
    }

    public static void SetupHead(GameObject avatar, int skeleton, float[] headStrengths)
    {

    }


    public static HeadResult ResizeHead(SkinnedMeshRenderer baseHead, Gender gender, float[] headStrengths, bool reUseParts = false)
    {
        if (headStrengths.Length == 0)
        {
            Debug.LogWarning("Initialising blank head - no strengths provided.");
            headStrengths = new[] { 1f, 0, 0 };
        }
        CheckData();
        var data = Data; // in case the main Data static class is overwritten.
        var sMesh = baseHead;
        if (sMesh == null)
        {
            Debug.LogError("Unable to find SkinnedMeshRenderer on " + (ReferenceEquals(baseHead, null) ? "null" : baseHead.GetType().Name));
            return null;
        }
        var baseMesh = sMesh.sharedMesh; // uses the default armature for this avatar.
        var allOptions = data.Heads.Where(x => x.Gender == gender).ToArray();
        if (allOptions.Length < headStrengths.Length || headStrengths.Length == 0)
        {
            Debug.LogError("Unable to shape heads - more strengths provided than recognised heads for this gender.");
#if UNITY_EDITOR
            Debug.LogError("Existing armature; ");
            var txt = sMesh.bones.Select(x => x.name);
            Debug.LogError(string.Join(",", txt.ToArray()));
#endif
            return null;
        }

        var vertices = (Vector3[])baseMesh.vertices.Clone();
        // set the base.
        App.ObjectSpawner.FillArray(vertices, Vector3.zero);
        Vector3[] newVertices = vertices;

        Texture2D targetTexture = null;
        Color[] newTexture = null; // init'd with first fragment.
        float totalStrength = headStrengths.Sum();
        if (Mathf.Approximately(totalStrength, 0))
        {
            Debug.LogWarning("Total Head Strengths is 0 - will cause an error");
        }
        for (int i = 0; i < headStrengths.Length; i++)
        {
            var targetInfo = allOptions[i];
            if (targetTexture == null)
            {
                if (reUseParts)
                {
                    targetTexture = (Texture2D)baseHead.material.mainTexture;
                }
                else
                {
                    targetTexture = new Texture2D(targetInfo.Texture.width, targetInfo.Texture.height, TextureFormat.RGB24, false);

                }
                newTexture = new Color[targetTexture.width * targetTexture.height]; // init'd with first fragment.
            }

            var txr = targetInfo.Texture;
            var pixels = txr.GetPixels();
            
            if((txr.width != targetTexture.width) || (targetTexture.height != txr.height))
            {
                Debug.LogWarning("Warning; head texture " + txr.name + " is different resolution to " + targetTexture.name);
            }

            for (int f = 0; f < Mathf.Min(pixels.Length, newTexture.Length); f++)
            {
                newTexture[f] += pixels[f] * (headStrengths[i] / totalStrength);
            }

            if (targetInfo.Vertices.Length != newVertices.Length)
            {
                Debug.LogWarning("Head contains invalid vertex count - " + newVertices.Length + " original, "
                                 + targetInfo.Vertices.Length + " on target["+i+"] Looking on "+gender +" HeadGender="+targetInfo.Gender);
            }

            for (int f = 0; f < Mathf.Min(newVertices.Length, targetInfo.Vertices.Length); f++)
            {
                newVertices[f] += targetInfo.Vertices[f] * (headStrengths[i] / totalStrength);
            }
        }
        Mesh newMesh;
        if (reUseParts)
        {
            sMesh.sharedMesh.vertices = newVertices;
            sMesh.sharedMesh.triangles = sMesh.sharedMesh.triangles;
            newMesh = sMesh.sharedMesh;

        }
        else
        {
            newMesh = new Mesh
            {
                vertices = newVertices,
                colors32 = baseMesh.colors32,
                bounds = baseMesh.bounds,
                bindposes = baseMesh.bindposes,
                boneWeights = baseMesh.boneWeights,
                normals = baseMesh.normals,
                tangents = baseMesh.tangents,
                uv = baseMesh.uv,
                uv2 = baseMesh.uv2,
                triangles = baseMesh.triangles
            };
        }

        if (targetTexture != null)
        {
            targetTexture.SetPixels(newTexture);
            targetTexture.Apply();
        }
        newMesh.RecalculateBounds();
        sMesh.sharedMesh = newMesh;
        sMesh.material.mainTexture = targetTexture;

        return new HeadResult { Mesh = newMesh, Texture = targetTexture };
    }
}
