using UnityEngine;

namespace ValviVik.Teldevik.Tools
{
    public struct HSBColor
    {
        public float h;
        public float s;
        public float b;
        public float a;

        public HSBColor(float h, float s, float b, float a = 1f)
        {
            this.h = h;
            this.s = s;
            this.b = b;
            this.a = a;
        }

        public static HSBColor FromColor(Color color)
        {
            HSBColor ret = new HSBColor(0f, 0f, 0f, color.a);
            float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
            float dif = max - min;
            ret.b = max;
            if (max <= 0f) return ret;
            ret.s = dif / max;
            if (dif <= 0f) return ret;
            if (max == color.r) ret.h = (color.g - color.b) / dif * 60f;
            else if (max == color.g) ret.h = (color.b - color.r) / dif * 60f + 120f;
            else ret.h = (color.r - color.g) / dif * 60f + 240f;
            if (ret.h < 0f) ret.h += 360f;
            ret.h /= 360f;
            return ret;
        }

        public Color ToColor()
        {
            float r = b, g = b, bl = b;
            if (s != 0f)
            {
                float max = b, dif = b * s, min = b - dif;
                float hue = (h % 1f) * 360f;
                if (hue < 60f) { r = max; g = hue * dif / 60f + min; bl = min; }
                else if (hue < 120f) { r = -(hue - 120f) * dif / 60f + min; g = max; bl = min; }
                else if (hue < 180f) { r = min; g = max; bl = (hue - 120f) * dif / 60f + min; }
                else if (hue < 240f) { r = min; g = -(hue - 240f) * dif / 60f + min; bl = max; }
                else if (hue < 300f) { r = (hue - 240f) * dif / 60f + min; g = min; bl = max; }
                else { r = max; g = min; bl = -(hue - 360f) * dif / 60f + min; }
            }
            return new Color(Mathf.Clamp01(r), Mathf.Clamp01(g), Mathf.Clamp01(bl), a);
        }
    }
}
