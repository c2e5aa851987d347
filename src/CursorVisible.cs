/*
 * Hides the cursor after the mouse position stays unchanged for more than 100 consecutive frames,
 * and shows it again as soon as the mouse moves.
 */
using UnityEngine;

public class CursorVisible : MonoBehaviour
{
    Vector3 lastMouseDelta;

    float timer;

    void Update()
    {
        Vector3 delta = Input.mousePosition - lastMouseDelta;
        Debug.Log ("Timer :" + timer);
        timer++;
        if (delta != Vector3.zero) {
            timer = 0;
        }

        if (timer > 100) {
            Cursor.visible = false;
            Debug.Log ("Cursor Invisible");
        } else {
            Cursor.visible = true;
        }
        
        lastMouseDelta = Input.mousePosition;
    }
}
