using UnityEngine;
using UnityEngine.SceneManagement;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class Landmark
{
    public string Name;

    public Vector3 Position;
    public Quaternion Rotation;

    public bool SpawnPoint;
    public float SpawnRadius;

    public LandmarkType Type;

    internal Quaternion SafeRotation
    {
        get
        {
            float x = 0.0f;
            var y = Rotation.eulerAngles.y;
            float z = 0.0f;
            return Quaternion.Euler(x, y, z);
        }
    }

    internal Vector3 PositionWithRadius
    {
        get
        {
            return Position + new Vector3(Random.Range(-SpawnRadius, SpawnRadius), 0, Random.Range(-SpawnRadius, SpawnRadius));
        }
    }
}

[AddComponentMenu("")]
public class LandmarkBehaviourBaseInternal : MonoBehaviour
{
    public bool SpawnPoint = true;
    public LandmarkType Type = LandmarkType.Area;
    public string Name;
    public float SpawnRadius;

    internal static GUIStyle LabelLargeStyle;

    public Landmark ToLandmark()
    {
        return new Landmark
        {
            Name = Name,
            SpawnPoint = SpawnPoint,
            Position = this.transform.position,
            Rotation = this.transform.rotation,
            Type = Type,
            SpawnRadius = SpawnRadius
        };
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    public void Start()
    {
        if (!SpawnPoint)
            return;

        if (!Application.isEditor)
            return;

        if (SceneManager.GetActiveScene().name.Contains("SceneLoad"))
            return;

        if (GameObject.Find("PlayerChar") == null)
        {
            var playerPrefab = App.AssetLoader.Load<GameObject>("Prefabs/PlayerChar");
            var playerGameObj = (GameObject)GameObject.Instantiate(playerPrefab);
            playerGameObj.name = "PlayerChar";
            playerGameObj.transform.position = transform.position;
            playerGameObj.transform.rotation = transform.rotation;
            App.WorldManager.RegisterPlayer(playerGameObj);
        }
    }


    private Color TypeToColor()
    {
        switch (Type)
        {
            case LandmarkType.Shop:
                return Color.blue;
            case LandmarkType.Area:
                return Color.green;
            case LandmarkType.LandingZone:
                return Color.yellow;
            case LandmarkType.Quest:
                return Color.magenta;
            case LandmarkType.Music:
                return Color.green;
            case LandmarkType.Teleport:
                return Color.white;
            case LandmarkType.Activity:
                return Color.red;
            default:
                return Color.black;
        }
    }

#if UNITY_EDITOR
    public void OnDrawGizmosSelected()
    {
        if (LabelLargeStyle == null)
        {
            LabelLargeStyle = new GUIStyle()
            {
                alignment = TextAnchor.MiddleCenter,
                contentOffset = Vector2.zero,
                padding = new RectOffset(0, 0, 0, 0),
                margin = new RectOffset(0, 0, 0, 0),
                fontSize = 14,
                fontStyle = FontStyle.Bold,
                normal = new GUIStyleState() { textColor = Color.white }
            };
        }

        string proposedName = string.Format("Landmark - {0}", Name);
        if (base.name != proposedName) { base.name = proposedName; }
        tag = "BypassExport";
        Handles.color = TypeToColor();
        var iconScale = SpawnPoint ? 2.0f : 0.5f;
        var offset = new Vector3(0, 0, 0);
        Handles.Label(this.transform.position + offset, (SpawnPoint ? "Spawn\n" : "Landmark\n") + Name, LabelLargeStyle);
        Handles.RectangleCap(0, this.transform.position + offset, this.transform.rotation, iconScale);
        Handles.ArrowCap(0, this.transform.position + offset, this.transform.rotation, iconScale);

        if (SpawnPoint && SpawnRadius != 0)
        {
            Handles.DrawWireDisc(this.transform.position, Vector3.up, SpawnRadius);
        }
    }
#endif
}
