/*
 * Converts colours between RGB and hue, saturation and brightness, each in 0..1, and keeps alpha
 * unchanged. FromColor takes the brightness as the largest channel and the saturation as the
 * channels' spread divided by that maximum. ToColor rebuilds the channels from which of six
 * sectors the hue falls in.
 */
using UnityEngine;

namespace ValviVik.Teldevik.Tools {
    public struct HSBColor {
        public float h;
        public float s;
        public float b;
        public float a;

        public HSBColor(float h, float s, float b, float a = 1f) {
            this.h = h;
            this.s = s;
            this.b = b;
            this.a = a;
        }

        public static HSBColor FromColor(Color color) {
            var ret = new HSBColor(0f, 0f, 0f, color.a);
            float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
            float dif = max - min;
            ret.b = max;
            // Black has a maximum of 0, so its saturation stays 0 instead of dividing by zero.
            if(max > 0f) {
                ret.s = dif / max;
            }
            // Greys have a spread of 0 and keep a hue of 0.
            if(dif > 0f) {
                if(max == color.r) {
                    ret.h = (color.g - color.b) / dif;
                } else if(max == color.g) {
                    ret.h = 2f + (color.b - color.r) / dif;
                } else {
                    ret.h = 4f + (color.r - color.g) / dif;
                }
                // Pure blue (0,0,1) gives 4 + 0 = 4, and 4 / 6 is about 0.667.
                ret.h /= 6f;
                // Red with more blue than green goes negative: (1,0,0.5) gives -0.5 / 6, which
                // wraps to about 0.917.
                if(ret.h < 0f) {
                    ret.h += 1f;
                }
            }
            return ret;
        }

        public Color ToColor() {
            float v = Mathf.Clamp01(b);
            float sat = Mathf.Clamp01(s);
            // Zero saturation gives a grey of the given brightness, whatever the hue.
            if(sat <= 0f) {
                return new Color(v, v, v, a);
            }
            // Repeat wraps any hue into 0..1, so 1.25 acts as 0.25; the % 6 keeps the sector in
            // 0..5.
            float hh = Mathf.Repeat(h, 1f) * 6f;
            int sector = Mathf.FloorToInt(hh) % 6;
            float f = hh - Mathf.Floor(hh);
            float p = v * (1f - sat);
            float q = v * (1f - sat * f);
            float t = v * (1f - sat * (1f - f));
            switch(sector) {
                case 0: return new Color(v, t, p, a);
                case 1: return new Color(q, v, p, a);
                case 2: return new Color(p, v, t, a);
                case 3: return new Color(p, q, v, a);
                case 4: return new Color(t, p, v, a);
                default: return new Color(v, p, q, a);
            }
        }
    }
}
