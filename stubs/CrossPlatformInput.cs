// Stand-in for Standard Assets' cross-platform input: not the asset. Virtual axes hold what the host
// sets; an axis never set reads 0.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static void SetAxis(string name, float value) => axes[name] = value;
    }

    /// <summary>The on-screen stick; the game only names its type.</summary>
    public class Joystick : MonoBehaviour { }
}
