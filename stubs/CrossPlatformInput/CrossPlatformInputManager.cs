// Stand-in for Unity's CrossPlatformInput sample assets: a plain replacement written for this
// project, not their code. It reads the Unity stand-in's Input.
using UnityEngine;

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);

        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}
