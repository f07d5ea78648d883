// Stand-in for Unity's rendering, animation and audio components: not Unity; nothing is drawn or heard.
// They hold their values; AudioSource tells Engine which clips started, so the host can show them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>A unit cube scaled by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                // Rotation is not applied here, unlike Unity, whose bounds enclose the turned
                // mesh.
                return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;

        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
        public void SetWidth(float start, float end) => (startWidth, endWidth) = (start, end);
    }

    public class Light : Behaviour
    {
        public float range = 10, intensity = 1;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1;
    }

    public class ParticleSystem : Component { }

    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName) => state = stateName;
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Draws nothing with either argument; Unity draws a sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.soundsStarted.Add(clip?.name);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) => Engine.soundsStarted.Add(oneShot?.name);
    }
}
