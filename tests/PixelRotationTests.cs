/*
 * Checks that the static pixel rotation bakes an object's 90-degree turn into a new, turned sprite
 * and then clears the turn from the transform. Every pixel of the 3 by 2 source has its own
 * colour, so any pixel that lands in the wrong place shows up. The baked sprite must keep the
 * source's name and take the component's pixels per unit and filter.
 */
using PixelArtRotation;
using UnityEngine;
using Xunit;

public class PixelRotationTests
{
    [Fact]
    public void ObjectTurned90IsBakedIntoTurnedSprite()
    {
        PlayerLoop.Reset();
        var texture = new Texture2D(3, 2);
        var colours = new Color[6];
        for (int i = 0; i < 6; i++)
            colours[i] = new Color(i / 6f, 1, 0);
        texture.SetPixels(colours);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 3, 2), new Vector2(1 / 3f, 1), 16);
        sprite.name = "Idle";

        var statue = new GameObject("Statue");
        // The object is kept inactive until the component's fields are set, so its start-up sees
        // those values.
        statue.SetActive(false);
        statue.transform.rotation = Quaternion.Euler(0, 0, 90);
        statue.AddComponent<SpriteRenderer>().sprite = sprite;
        var rotation = statue.AddComponent<PixelRotationStatic>();
        rotation.Filter = FilterMode.Bilinear;
        rotation.PixelsPerUnit = 32;
        statue.SetActive(true);
        PlayerLoop.Step();

        Sprite baked = statue.GetComponent<SpriteRenderer>().sprite;
        Assert.Equal((2, 3), (baked.texture.width, baked.texture.height));
        Color[] pixels = baked.texture.GetPixels(0, 0, 2, 3);
        // Turned counter-clockwise: source (x, y) lands on (1 - y, x).
        for (int y = 0; y < 2; y++)
            for (int x = 0; x < 3; x++)
                Assert.Equal(colours[y * 3 + x], pixels[x * 2 + 1 - y]);
        // The pivot (1, 2) turns with the pixels to (0, 1).
        Assert.Equal(0f, baked.pivot.x, 3);
        Assert.Equal(1f, baked.pivot.y, 3);
        Assert.Equal(32f, baked.pixelsPerUnit);
        Assert.Equal(FilterMode.Bilinear, baked.texture.filterMode);
        Assert.Equal("Idle", baked.name);
        Assert.Equal(0f, statue.transform.rotation.eulerAngles.z);
    }
}
