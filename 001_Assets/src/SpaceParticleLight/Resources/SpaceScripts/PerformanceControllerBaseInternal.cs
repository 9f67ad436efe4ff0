using UnityEngine;

// Sits on the main camera: the user's quality preset (PlayerPrefs "performance_index").
public class PerformanceControllerBaseInternal : MonoBehaviour
{
    public const int DefaultQualityIndex = 2;

    public int QualityPreset = DefaultQualityIndex;

    public void Awake()
    {
        QualityPreset = PlayerPrefs.GetInt("performance_index", DefaultQualityIndex);
    }
}
