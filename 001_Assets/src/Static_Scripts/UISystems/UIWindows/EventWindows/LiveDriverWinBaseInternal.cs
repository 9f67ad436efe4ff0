/*
 * Status window that shows driver, webcam and calibration state, a live webcam image and two
 * offset scrollbars. The head and mouth offsets are loaded from PlayerPrefs on Show and written
 * back whenever a scrollbar changes. Awake creates a 640x480 texture. UpdateWebcamImage resizes it
 * to match incoming frames and copies pixels into it while the window is active.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class LiveDriverWinBaseInternal : MonoBehaviour
{
    public RectTransform WinRect;
    public Text DriverStatusTxt;
    public Text WebcamStatusTxt;
    public Text CalibrateStatusTxt;
    public RawImage WebcamImg;
    public Text OperationBtnTxt;
    public GameObject OriginalPointObj;
    public Scrollbar HeadOffsetScrollbar;
    public Scrollbar MouthOffsetScrollbar;

    /// <summary>
    /// The texture is created in Awake, so it is never null when UpdateWebcamImage compares its
    /// size.
    /// </summary>
    private Texture2D _tex;
    /// <summary>
    /// Holds texture pixels per unit of the displayed image rect; for example, 640 pixels over a
    /// 320-wide rect gives 2.
    /// </summary>
    private float _ratex;
    private float _ratey;
    private List<GameObject> _pointObjs;

    public void Show()
    {
        // Places the window 10 units in from the left edge and 10 below the top of the screen
        // height.
        WinRect.position = new Vector3(10, Screen.height - 10, WinRect.position.z);
        // The defaults of 0.5 and 0.1 apply until a scrollbar change has saved a value.
        HeadOffsetScrollbar.value = PlayerPrefs.GetFloat("space.facial.headoffset", 0.5f);
        MouthOffsetScrollbar.value = PlayerPrefs.GetFloat("space.facial.mouthoffset", 0.1f);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateStatus(bool isDriverStarted, bool isWebcamStarted, bool isCalibrated)
    {
        DriverStatusTxt.text = isDriverStarted ? "Started" : "Stopped";
        WebcamStatusTxt.text = isWebcamStarted ? "Started" : "Stopped";
        CalibrateStatusTxt.text = isCalibrated ? "Calibrated" : "Calibrating";
        OperationBtnTxt.text = isDriverStarted ? "Stop" : "Start";
    }

    public void UpdateWebcamImage(Color32[] image, int width, int height)
    {
        // A frame of a new size replaces the texture and recalculates both ratios, even while the
        // window is hidden.
        if (_tex.width != width || _tex.height != height)
        {
            _tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
            WebcamImg.texture = _tex;

            _ratex = _tex.width / WebcamImg.rectTransform.rect.width;
            _ratey = _tex.height / WebcamImg.rectTransform.rect.height;
            Debug.Log("LiveDriver Window: WebcamImg width=" + WebcamImg.rectTransform.rect.width + " _ratex=" + _ratex + " WebcamImg height=" + WebcamImg.rectTransform.rect.height + " _ratey=" + _ratey);
        }

        // Pixels are uploaded only while the window is active. The image must hold width * height
        // colours for SetPixels32 to accept it.
        if (gameObject.activeSelf && image != null)
        {
            _tex.SetPixels32(image);
            _tex.Apply(false);
        }
    }

    public void OperationBtnOnClick()
    {
    }

    public void HeadOffsetScrollbar_OnChange()
    {
        PlayerPrefs.SetFloat("space.facial.headoffset", HeadOffsetScrollbar.value);
    }

    public void MouthOffsetScrollbar_OnChange()
    {
        PlayerPrefs.SetFloat("space.facial.mouthoffset", MouthOffsetScrollbar.value);
    }

    private void Awake()
    {
        _tex = new Texture2D(640, 480, TextureFormat.RGBA32, false);
        WebcamImg.texture = _tex;
        _pointObjs = new List<GameObject>();

        _ratex = _tex.width / WebcamImg.rectTransform.rect.width;
        _ratey = _tex.height / WebcamImg.rectTransform.rect.height;
        Debug.Log("LiveDriver Window: WebcamImg width=" + WebcamImg.rectTransform.rect.width + " _ratex=" + _ratex + " WebcamImg height=" + WebcamImg.rectTransform.rect.height + " _ratey=" + _ratey);
    }

    /// <summary>
    /// Turns a texture pixel into a local position relative to the template point. x is mirrored
    /// across the texture width and y grows downward; for example, width 640, _ratex 2 and x 100
    /// add (640 - 100) / 2 = 270.
    /// </summary>
    private Vector3 GetPointPos(Vector2 pos)
    {
        Vector3 diff = OriginalPointObj.transform.localPosition;
        diff.x += (_tex.width - pos.x) / _ratex;
        diff.y -= pos.y / _ratey;

        return diff;
    }
}
