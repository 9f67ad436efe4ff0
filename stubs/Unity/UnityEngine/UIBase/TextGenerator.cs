// Part of the Unity engine stand-in: TextGenerator, TextGenerationSettings, UIVertex (a plain fixed-advance layout: one quad per character).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    public sealed class TextGenerator
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        int m_CharacterCount;

        public IList<UIVertex> verts { get { return m_Verts; } }
        public int characterCount { get { return m_CharacterCount; } }

        /// <summary>
        /// Every character is half the font size wide, with 14 used when fontSize is unset; Unity
        /// measures each glyph of the font.
        /// </summary>
        static float Advance(TextGenerationSettings s) { return (s.fontSize > 0 ? s.fontSize : 14) * 0.5f; }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            foreach (var line in (str ?? "").Split('\n')) if (line.Length > longest) longest = line.Length;
            return longest * Advance(settings);
        }

        /// <summary>
        /// Wrapping, anchoring, best fit, rich text and the font's glyph metrics are all ignored
        /// here; Unity lays text out by the font and settings.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Verts.Clear();
            str = str ?? "";
            float adv = Advance(settings), h = settings.fontSize > 0 ? settings.fontSize : 14;
            float lineH = h * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f);
            Color32 col = settings.color;
            float x = 0, y = 0;
            foreach (char c in str)
            {
                if (c == '\n') { x = 0; y -= lineH; continue; }
                var q = new[] { new Vector2(x, y), new Vector2(x, y + h), new Vector2(x + adv, y + h), new Vector2(x + adv, y) };
                var uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
                for (int i = 0; i < 4; i++)
                    m_Verts.Add(new UIVertex { position = new Vector3(q[i].x, q[i].y, 0f), normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1), color = col, uv0 = uv[i] });
                x += adv;
            }
            m_CharacterCount = str.Length + 1;
            return true;
        }
    }
}
