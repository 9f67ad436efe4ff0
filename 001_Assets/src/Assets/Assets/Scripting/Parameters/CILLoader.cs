#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class CILLoader
{

}
