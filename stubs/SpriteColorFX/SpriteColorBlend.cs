// Stand-in for the SpriteColorFX asset: a plain replacement written for this project, not the
// asset's code. It keeps the blend settings; nothing is drawn.
using UnityEngine;

namespace SpriteColorFX
{
    public enum LightMode
    {
        BumpLit = 1
    }

    public static class SpriteColorHelper
    {
        public enum PixelOp
        {
            Solid = 1
        }
    }

    public class SpriteColorBlend : MonoBehaviour
    {
        public LightMode LightMode;
        public float shininess;
        public SpriteColorHelper.PixelOp pixelOp;
    }
}
