using System;
using UnityEngine;

namespace PixelArtRotation.Internal
{
    /// <summary>
    /// Turns a texture's pixels counter-clockwise by whole degrees, nearest-neighbour so that no new
    /// colour appears, onto a canvas grown to the turned bounds and transparent outside. The pivot
    /// turns with the pixels.
    /// </summary>
    public class Rotation
    {
        private readonly Texture2D _texture;
        private readonly Vector2 _pivot;
        private readonly int _pixelsPerUnit;

        public Rotation(Texture2D texture, Vector2 pivot, int pixelsPerUnit)
        {
            _texture = texture;
            _pivot = pivot;
            _pixelsPerUnit = pixelsPerUnit;
        }

        public Sprite RotateTexture(int angle)
        {
            double radians = angle * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            int width = _texture.width, height = _texture.height;
            int newWidth = Span(width * cos, height * sin), newHeight = Span(width * sin, height * cos);
            Color[] source = _texture.GetPixels(0, 0, width, height);
            Color[] turned = new Color[newWidth * newHeight];

            for (int y = 0; y < newHeight; y++)
            {
                for (int x = 0; x < newWidth; x++)
                {
                    // The centre of each new pixel is turned back onto the source to find its colour.
                    double dx = x + 0.5 - newWidth / 2.0, dy = y + 0.5 - newHeight / 2.0;
                    int sx = (int) Math.Floor(dx * cos + dy * sin + width / 2.0);
                    int sy = (int) Math.Floor(-dx * sin + dy * cos + height / 2.0);
                    if (sx >= 0 && sx < width && sy >= 0 && sy < height)
                        turned[y * newWidth + x] = source[sy * width + sx];
                }
            }

            var texture = new Texture2D(newWidth, newHeight);
            texture.filterMode = _texture.filterMode;
            texture.SetPixels(turned);

            double px = _pivot.x - width / 2.0, py = _pivot.y - height / 2.0;
            var pivot = new Vector2((float) ((px * cos - py * sin + newWidth / 2.0) / newWidth),
                (float) ((px * sin + py * cos + newHeight / 2.0) / newHeight));
            return Sprite.Create(texture, new Rect(0, 0, newWidth, newHeight), pivot, _pixelsPerUnit);
        }

        private static int Span(double a, double b)
        {
            return (int) Math.Ceiling(Math.Abs(a) + Math.Abs(b) - 1e-6);
        }
    }
}
