using UnityEditor;
using UnityEngine;

public class CILLoader
{

}
