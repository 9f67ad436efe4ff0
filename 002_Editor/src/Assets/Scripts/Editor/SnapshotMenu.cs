/*
 * Editor menu commands render a camera into an off-screen texture and write the pixels as JPG or
 * PNG files to the user's Pictures folder; Game View commands hand capture to ScreenCapture
 * instead. CharacterSnapshot orbits the main camera around the selected character's spine for 36
 * shots, sizing each image to the character's projected bounds. The render-to-file methods share
 * one sequence: create a RenderTexture, save the active texture and the camera's target, render,
 * read back with ReadPixels, encode, write, then restore both and release the texture. Output
 * names carry a millisecond timestamp, and FileMode.CreateNew fails instead of overwriting an
 * existing file.
 */
using UnityEngine;
using UnityEditor;
using System.IO;
using space.ValviVik;
using System;

class CharacterSnapshot {
    /// <summary>
    /// Shortcut: Shift+Ctrl/Cmd+backtick. Needs a selected object with an Animator in its
    /// hierarchy, because the spine bone below is read from it.
    /// </summary>
    [MenuItem("Space/Tools/Snapshot/Scene View/Snapshot Character 2x... #%`")]
    public static void SnapshotCharacter() {
        if (Selection.activeGameObject == null ||Selection.activeGameObject.GetComponentInChildren<Animator>() == null)
        {
            Debug.LogError("Select a active character first");
            return;
        }

        Camera cam = CameraManager.MainCamera;

        int resWidth = CameraManager.MainCamera.pixelWidth * 2;
        int resHeight = CameraManager.MainCamera.pixelHeight * 2;
        // Numbers the 36 files of one run from 1 to 36, so names differ even when shots share a
        // millisecond.
        int count = 1;
    
        var animator = Selection.activeGameObject.GetComponentInChildren<Animator>();

        // Four heights times nine angles: the camera sits vert - 1.5 units (-1.5, -0.5, 0.5, 1.5)
        // off the spine height, 4 units away, stepping 40 degrees around the vertical axis from 0
        // to 320.
        for (int vert = 0; vert < 4; vert++)
        {
            for (int angle = 0; angle < 9; angle++)
            {
                var lookAt = animator.GetBoneTransform(HumanBodyBones.Spine).position;
                var camStart = lookAt + new Vector3(0, vert -1.5f, 0) + (Quaternion.Euler(0, (angle * 40), 0) * new Vector3(0, 0, 4));
                CameraManager.MainCamera.transform.position = camStart;
                CameraManager.MainCamera.transform.LookAt(lookAt);
                // The character is set to look partly toward the camera; Update with a near-zero
                // delta re-evaluates the Animator with this target without noticeably advancing
                // the animation.
                animator.SetLookAtPosition(camStart);
                animator.SetLookAtWeight(0.5f);
                animator.Update(0.0001f);

                // The first SkinnedMeshRenderer seeds total, because encapsulating into a default
                // Bounds would pull the origin into the box.
                bool started = false;
                Bounds total = new Bounds();
                var smrs = Selection.activeGameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (var smr in smrs) {
                    if (!started) {
                        started = true;
                        total = smr.bounds;
                    }
                    else {
                        total.Encapsulate(smr.bounds);
                    }
                }

                // Start values lie outside the 0–1 screen range, so the first projected corner
                // replaces them.
                float minX = 2, minY = 2, maxX = -1, maxY = -1;
                // Each corner of the merged box is projected and turned into a 0–1 fraction of the
                // camera's pixel size, with Y flipped so 0 is the top.
                var points = Vector3Utils.Vertices(total);
                foreach (var point in points)
                {
                    var screenPos = CameraManager.MainCamera.WorldToScreenPoint(point);
                    float percX = screenPos.x / CameraManager.MainCamera.pixelWidth;
                    float percY = 1 - (screenPos.y / CameraManager.MainCamera.pixelHeight);
                    if (minX > percX) minX = percX;
                    if (minY > percY) minY = percY;
                    if (maxX < percX) maxX = percX;
                    if (maxY < percY) maxY = percY;
                }

                // Width-to-height ratio of the projected box; the longer side becomes 1024. E.g. a
                // box 0.2 of the width by 0.6 of the height gives 0.333, so 341×1024; ratio 2
                // gives 1024×512.
                float ratio = (maxX - minX) / (maxY - minY);

                if (ratio > 1)
                {
                    resWidth = 1024;
                    resHeight = Mathf.RoundToInt(resWidth / ratio);

                    if (resHeight > 1024)
                    {
                        resHeight = 1024;
                    }
                }
                else
                {
                    resHeight = 1024;
                    resWidth = Mathf.RoundToInt(resHeight * ratio);

                    if (resWidth > 1024)
                    {
                        resWidth = 1024;
                    }
                }

                // Only the output size follows the bounds; the camera's full view is rendered into
                // it, not a crop of the box.
                RenderTexture rt = new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);
                if (!rt.IsCreated()) rt.Create();
                // The previous active texture and camera target are kept so both can be restored
                // after the capture.
                RenderTexture prevActive = RenderTexture.active;
                RenderTexture prevTarget = cam.targetTexture;
                cam.targetTexture = rt;

                // ReadPixels copies from RenderTexture.active, so rt has to be active when the
                // screenshot reads it.
                RenderTexture.active = rt;
                cam.Render();

                Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
                // Reads the whole render from the bottom-left corner; RGB24 drops alpha before JPG
                // encoding at quality 100.
                screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
                screenShot.Apply();

                byte[] bytes = screenShot.EncodeToJPG(100);
                FileStream fs = new FileStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Character-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + (count++) + ".jpg"), System.IO.FileMode.CreateNew);
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();

                // Restoring both returns the camera to its own output; Release frees rt's GPU
                // memory.
                RenderTexture.active = prevActive;
                cam.targetTexture = prevTarget;
                rt.Release();
            }
        }
    }
}

class HiRezSnapshot {
    [MenuItem("Space/Tools/Snapshot/Scene View/Snapshot...")]
    public static void EditorSnapshot() {
        // Captures the last active Scene View at its window size in pixels.
        Camera cam = SceneView.lastActiveSceneView.camera;

        int resWidth = (int)SceneView.lastActiveSceneView.position.width;
        int resHeight = (int)SceneView.lastActiveSceneView.position.height;
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);
        if (!rt.IsCreated()) rt.Create();
        RenderTexture prevActive = RenderTexture.active;
        RenderTexture prevTarget = cam.targetTexture;
        cam.targetTexture = rt;

        RenderTexture.active = rt;
        cam.Render();

        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToJPG(100);
        FileStream fs = new FileStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Unity-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg"), System.IO.FileMode.CreateNew);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();

        RenderTexture.active = prevActive;
        cam.targetTexture = prevTarget;
        rt.Release();
    }

    /// <summary>
    /// Shortcut: Ctrl/Cmd+backtick.
    /// </summary>
    [MenuItem("Space/Tools/Snapshot/Scene View/Snapshot 2x... %`")]
    public static void EditorSnapshotHi()
    {
        Camera cam;
        int resWidth, resHeight;
        // Uses the main camera when there is no Scene View or Scene View camera. Either way the
        // size is doubled, e.g. an 800×600 view gives a 1600×1200 file.
        if (SceneView.lastActiveSceneView != null && SceneView.lastActiveSceneView.camera != null) {
            cam = SceneView.lastActiveSceneView.camera;
            resWidth = (int)SceneView.lastActiveSceneView.position.width * 2;
            resHeight = (int)SceneView.lastActiveSceneView.position.height * 2;
        }
        else {
            cam = CameraManager.MainCamera;
            resWidth = CameraManager.MainCamera.pixelWidth * 2;
            resHeight = CameraManager.MainCamera.pixelHeight * 2;
        }
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);
        if (!rt.IsCreated()) rt.Create();
        RenderTexture prevActive = RenderTexture.active;
        RenderTexture prevTarget = cam.targetTexture;
        cam.targetTexture = rt;
        
        RenderTexture.active = rt;
        cam.Render();

        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToJPG(100);
        FileStream fs = new FileStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Unity-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg"), System.IO.FileMode.CreateNew);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();

        RenderTexture.active = prevActive;
        cam.targetTexture = prevTarget;
        rt.Release();
    }

    [MenuItem("Space/Tools/Snapshot/Scene View/Snapshot 2x PNG ...")]
    public static void EditorSnapshotHiAlpha2()
    {
        Camera cam;
        int resWidth, resHeight;
        // Same capture as the 2x JPG command, encoded losslessly as PNG; the texture is RGB24, so
        // the file carries no alpha channel.
        if (SceneView.lastActiveSceneView != null && SceneView.lastActiveSceneView.camera != null)
        {
            cam = SceneView.lastActiveSceneView.camera;
            resWidth = (int)SceneView.lastActiveSceneView.position.width * 2;
            resHeight = (int)SceneView.lastActiveSceneView.position.height * 2;
        }
        else
        {
            cam = CameraManager.MainCamera;
            resWidth = CameraManager.MainCamera.pixelWidth * 2;
            resHeight = CameraManager.MainCamera.pixelHeight * 2;
        }
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);
        if (!rt.IsCreated()) rt.Create();
        RenderTexture prevActive = RenderTexture.active;
        RenderTexture prevTarget = cam.targetTexture;
        cam.targetTexture = rt;

        RenderTexture.active = rt;
        cam.Render();

        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();
        FileStream fs = new FileStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Unity-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png"), System.IO.FileMode.CreateNew);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();

        RenderTexture.active = prevActive;
        cam.targetTexture = prevTarget;
        rt.Release();
    }

    /// <summary>
    /// Shortcut: Shift+Alt+Ctrl/Cmd+~.
    /// </summary>
    [MenuItem("Space/Tools/Snapshot/Scene View/Snapshot 2x PNG with Alpha... #&%~")]
    public static void EditorSnapshotHiAlpha()
    {
        Camera cam;
        int resWidth, resHeight;
        if (SceneView.lastActiveSceneView != null && SceneView.lastActiveSceneView.camera != null)
        {
            cam = SceneView.lastActiveSceneView.camera;
            resWidth = (int)SceneView.lastActiveSceneView.position.width * 2;
            resHeight = (int)SceneView.lastActiveSceneView.position.height * 2;
        }
        else
        {
            cam = CameraManager.MainCamera;
            resWidth = CameraManager.MainCamera.pixelWidth * 2;
            resHeight = CameraManager.MainCamera.pixelHeight * 2;
        }
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);
        if (!rt.IsCreated()) rt.Create();
        RenderTexture prevActive = RenderTexture.active;
        RenderTexture prevTarget = cam.targetTexture;
        cam.targetTexture = rt;
        
        RenderTexture.active = rt;
        cam.Render();

        // ARGB32 keeps the render's alpha channel in the texture and thus in the PNG.
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, false);
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();
        
        byte[] bytes = screenShot.EncodeToPNG();
        // After encoding, Apply with makeNoLongerReadable true drops the texture's CPU-side pixel
        // copy; GC.Collect at the end then gathers managed memory left from the capture.
        screenShot.Apply(false, true);
        screenShot = null;
        FileStream fs = new FileStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Unity-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png"), System.IO.FileMode.CreateNew);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();

        RenderTexture.active = prevActive;
        cam.targetTexture = prevTarget;
        rt.Release();
        GC.Collect();
    }

    [MenuItem("Space/Tools/Snapshot/Game View/Snapshot...")]
    public static void Snapshot()
    {
        // SaveFilePanel returns an empty string when cancelled, and then nothing is captured.
        string fileName = EditorUtility.SaveFilePanel("Save screenshot where?", "", "Screenshot", "png"); 
        if (!string.IsNullOrEmpty(fileName))
        {
            // The Game View is captured at its current size; the file is written at the end of a
            // frame, not when this call returns.
            ScreenCapture.CaptureScreenshot(fileName);
        }
    }

    [MenuItem("Space/Tools/Snapshot/Game View/2x Rez Snapshot...")]
    public static void HighRezSnapshot()
    {
        string fileName = EditorUtility.SaveFilePanel("Save screenshot where?", "", "Screenshot", "png");
        if (!string.IsNullOrEmpty(fileName))
        {
            // The superSize factor multiplies each dimension, e.g. 2 on a 1920×1080 Game View
            // gives 3840×2160.
            ScreenCapture.CaptureScreenshot(fileName, 2);
        }
    }

    [MenuItem("Space/Tools/Snapshot/Game View/4x Rez Snapshot...")]
    public static void UltraHighRezSnapshot()
    {
        string fileName = EditorUtility.SaveFilePanel("Save screenshot where?", "", "Screenshot", "png");
        if (!string.IsNullOrEmpty(fileName))
        {
            // Factor 4 on 1920×1080 gives 7680×4320.
            ScreenCapture.CaptureScreenshot(fileName, 4);
        }
    }

    [MenuItem("Space/Tools/Snapshot/Game View/8x Rez Snapshot...")]
    public static void UltraMegaHighRezSnapshot()
    {
        string fileName = EditorUtility.SaveFilePanel("Save screenshot where?", "", "Screenshot", "png");
        if (!string.IsNullOrEmpty(fileName))
        {
            // Factor 8 on 1920×1080 gives 15360×8640.
            ScreenCapture.CaptureScreenshot(fileName, 8);
        }
    }

    [MenuItem("Space/Tools/Snapshot/Game View/16x Rez Snapshot...")]
    public static void SuperUltraMegaHighRezSnapshot()
    {
        string fileName = EditorUtility.SaveFilePanel("Save screenshot where?", "", "Screenshot", "png");
        if (!string.IsNullOrEmpty(fileName))
        {
            // Factor 16 on 1920×1080 gives 30720×17280.
            ScreenCapture.CaptureScreenshot(fileName, 16);
        }
    }
}
