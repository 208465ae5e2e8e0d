// Stand-in for Unity's Gradient and AnimationCurve (UnityEngine): keyed colour blending and cubic Hermite float curves.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>
        /// Write-only and private in this stub, so keys are set only through SetKeys, while Unity's
        /// colorKeys and alphaKeys can be read and set publicly.
        /// </summary>
        GradientColorKey[] colorKeys
        {
            set
            {
                var k = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
                m_ColorKeys = k;
            }
        }

        GradientAlphaKey[] alphaKeys
        {
            set
            {
                var k = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
                Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
                m_AlphaKeys = k;
            }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            var ck = m_ColorKeys;
            if (ck.Length > 0)
            {
                var (i, t) = Segment(time, ck.Length, k => ck[k].time);
                c = Color.LerpUnclamped(ck[i].color, ck[Math.Min(i + 1, ck.Length - 1)].color, t);
            }
            var ak = m_AlphaKeys;
            if (ak.Length > 0)
            {
                var (i, t) = Segment(time, ak.Length, k => ak[k].time);
                c.a = Mathf.LerpUnclamped(ak[i].alpha, ak[Math.Min(i + 1, ak.Length - 1)].alpha, t);
            }
            else c.a = 1f;
            return c;
        }

        // The key a time falls after and how far it is towards the next one; outside the keys, the end key itself.
        static (int index, float t) Segment(float time, int count, Func<int, float> timeOf)
        {
            if (time <= timeOf(0)) return (0, 0f);
            if (time >= timeOf(count - 1)) return (count - 1, 0f);
            int i = 0;
            while (time > timeOf(i + 1)) i++;
            float span = timeOf(i + 1) - timeOf(i);
            return (i, span > 0f ? (time - timeOf(i)) / span : 1f);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() { m_Keys = new Keyframe[0]; }

        /// <summary>
        /// Write-only and private in this stub, so keys are given only to the constructor, while
        /// Unity's AnimationCurve.keys can be read and set publicly.
        /// </summary>
        Keyframe[] keys
        {
            set
            {
                var k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
                m_Keys = k;
            }
        }

        public float Evaluate(float time)
        {
            var k = m_Keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float m0 = a.outTangent, m1 = b.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value; // stepped key
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * m0 + h01 * b.value + h11 * dt * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, tangent, tangent), new Keyframe(timeEnd, valueEnd, tangent, tangent));
        }
    }
}
