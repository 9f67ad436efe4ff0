// Part of the Unity engine stand-in: CanvasScaler (the scale factor is passed on to the Canvas).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        float m_ScaleFactor = 1f;
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); var c = GetComponent<Canvas>(); if (c != null) c.scaleFactor = m_ScaleFactor; }
        }
    }
}
