/*
 * Prepares, on Awake, a full-screen rectangle and a small white label style aligned to the upper
 * right, kept in private fields.
 */
using UnityEngine;

public class JALTAROTextureTrace : MonoBehaviour
{
    private Rect mDrawRect;
    private GUIStyle mStyle;

    private void Awake()
    {
        mDrawRect = new Rect(0, 0, Screen.width, Screen.height);

        GUIStyleState state = new GUIStyleState();
        state.textColor = Color.white;

        mStyle = new GUIStyle();
        mStyle.normal = state;
        mStyle.contentOffset = new Vector2(2, 2);
        mStyle.fontSize = 10;
        mStyle.alignment = TextAnchor.UpperRight;
    }
}
