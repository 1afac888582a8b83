// Stand-in for the Unity engine (not the real one): particle emitters that count what they emit,
// line renderers that keep what is set, and audio that prints what it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public Vector3 rndVelocity = Vector3.zero;
        public int particleCount;

        public void Emit(int count)
        {
            // The count only grows, since no particles are simulated or expire as in Unity.
            particleCount += count;
        }
    }

    public class LineRenderer : Renderer
    {
        public readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth = 1;
        public float endWidth = 1;

        public void SetVertexCount(int count)
        {
            while (positions.Count < count)
            {
                positions.Add(Vector3.zero);
            }
            positions.RemoveRange(count, positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float rolloffFactor = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, even for a clip that does not loop; Unity clears it
            // when the clip ends.
            isPlaying = true;
            Engine.Print("music " + (clip != null ? clip.name : "none"));
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Engine.Print("music stopped");
            }
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Engine.Print("sound " + (clip != null ? clip.name : "none") + " " + volumeScale.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
