/*
 * When dream is set, slowly darkens the scene's ambient light, fades the health image in and
 * lowers the music pitch, all on repeating timers. Once the light is dark, it starts the
 * background track at normal pitch, shows the health image fully and stops all three timers.
 */
using UnityEngine;

public class AmbienceLight : MonoBehaviour
{
    public bool dream;
    public AudioClip backgroundTrack;
    public AudioSource music;
    public SpriteRenderer healthImage;

    void Start ()
    {
        if (dream) {
            InvokeRepeating ("InvokeZeroLight", 0.1f, 0.1f);
            InvokeRepeating ("InvokeHealthFade", 0.1f, 0.1f);
            InvokeRepeating ("InvokeMusicRev", 0.2f, 0.2f); 
        }

	}


    void InvokeZeroLight()
    {
        // Only the red channel is checked, but all three channels drop by 0.015 each 0.1 s, so
        // full red 1 reaches zero after about 67 steps, roughly 6.7 s.
        if (RenderSettings.ambientSkyColor.r > 0) {
            RenderSettings.ambientSkyColor = RenderSettings.ambientSkyColor - new Color (0.015f, 0.015f, 0.015f);
        } else {

            music.pitch = 1;
            music.clip = backgroundTrack;
            music.Play ();

            healthImage.color = new Color (1, 1, 1, 1);

            // CancelInvoke with no argument stops all three repeating calls, including the pitch
            // and fade ones.
            CancelInvoke ();
        }
    }

    void InvokeMusicRev()
    {
        if (music.pitch > 0)
            music.pitch -= 0.02f;
    }

    void InvokeHealthFade()
    {
        if (healthImage.color.a < 1)
            healthImage.color = new Color (1, 1, 1, healthImage.color.a + 0.02f);
    }

}
