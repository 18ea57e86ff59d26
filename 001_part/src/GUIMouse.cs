/*
 * Gamepad-steered software cursor: while show is set and play has not started, Update moves the
 * shared static pos with controller 1's left stick and mirrors the A button into click, and OnGUI
 * draws the texture there, flipping pos from bottom-up screen coordinates.
 */
using UnityEngine;

[System.Serializable]
public class GUIMouse : MonoBehaviour
{
    public Texture2D cursor;

    [System.NonSerialized]
    public static Vector2 pos;

    [System.NonSerialized]
    public static bool   show;

    [System.NonSerialized]
    public static bool   click;

    private float        x;
    private float        y;
    private bool         prevclick;

    public void Start()
    {
        pos.x     = Screen.width * 0.5f;
        pos.y     = Screen.height * 0.5f;
        x         = pos.x;
        y         = pos.y;
        show      = false;
        click     = false;
        prevclick = false;
    }

    public void Update()
    {
        if (show && !GUISettingss.isPlayStarted)
        {
            // Axis values inside ±0.3 are ignored; a tilt of 0.5 at a 0.02 s frame moves the
            // cursor 0.5 * 200 * 0.02 = 2 pixels.
            if (InputManager.GetAxis("LX", 1) > 0.3f || InputManager.GetAxis("LX", 1) < -0.3f)
            {
                x = pos.x + InputManager.GetAxis("LX",1) * 200 * Time.deltaTime;
            }

            if (InputManager.GetAxis("LY", 1) > 0.3f || InputManager.GetAxis("LY", 1) < -0.3f)
            {
                y = pos.y + InputManager.GetAxis("LY",1) * 200 * Time.deltaTime;
            }

            x = Mathf.Clamp(x, 0, Screen.width - cursor.width);
            // y is clamped to [cursor.height, Screen.height] so the texture drawn at Screen.height
            // - pos.y stays fully on screen.
            y = Mathf.Clamp(y, 0 + cursor.height, Screen.height);
            pos = new Vector2 (x, y);

            if (InputManager.GetButton("A", 1)) click = true; else click = false;
            // Releasing A while within 84 pixels of the bottom edge hides the cursor.
            if (prevclick && !click && pos.y < 84) show = false;
            if (Input.GetKeyDown("down") || InputManager.GetButton("DPD", 1)) show = false;

            prevclick = click;
        }
    }

    public void OnGUI()
    {
        if (show && !GUISettingss.isPlayStarted) GUI.DrawTexture(new Rect(pos.x, Screen.height - pos.y,cursor.width, cursor.height), cursor);
    }
}
