// Stand-in for Unity's audio (UnityEngine): AudioSource plays while its clip's length runs, and each frame
// OnAudioFilterRead fills a stereo buffer beside an AudioSource or AudioListener that GetOutputData reads back.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency == 0 ? 0 : (float)lengthSamples / frequency };
    }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
    }

    public class AudioListener : Behaviour { }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000;
        public float lowpassResonanceQ = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        float m_Played;
        float[] m_Output = new float[0];

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            m_Played = 0;
        }

        public void Stop() => isPlaying = false;

        /// <summary>The last samples of this frame's buffer on one channel (0 left, 1 right).</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            int frames = m_Output.Length / 2;
            for (int i = 0; i < samples.Length; i++)
            {
                int frame = frames - samples.Length + i;
                samples[i] = frame >= 0 ? m_Output[frame * 2 + channel] : 0;
            }
        }

        // The frame's audio: clips advance, and each listener or source's object runs its filters over a buffer.
        internal static void Mix(float dt)
        {
            foreach (var s in Host.SceneComponents().OfType<AudioSource>().Where(s => s.isPlaying && s.isActiveAndEnabled))
            {
                s.m_Played += dt * Mathf.Abs(s.pitch);
                if (s.m_Played >= s.clip.length) s.isPlaying = false;
            }
            var objects = Host.SceneComponents().Where(c => (c is AudioSource || c is AudioListener) && ((Behaviour)c).isActiveAndEnabled)
                .Select(c => c.gameObject).Distinct().ToList();
            foreach (var go in objects)
            {
                var buffer = new float[(int)(dt * AudioSettings.outputSampleRate) * 2];
                foreach (var c in go.m_Components.ToList())
                    if (c is Behaviour b && b.isActiveAndEnabled) Host.Send(c, "OnAudioFilterRead", buffer, 2);
                foreach (var s in go.GetComponents<AudioSource>()) s.m_Output = buffer;
            }
        }
    }
}
