/*
 * Draws an on-screen count of loaded Unity objects, overall and for textures, audio clips, meshes,
 * materials, game objects and components, in small black text anchored to the lower right.
 */
using System;
using System.Text;
using UnityEngine;

public class JALTARODetectLeak : MonoBehaviour
{
    private Rect mDrawRect;
    private GUIStyle mStyle;

    private void Awake()
    {
        // Sizes are taken once in Awake, so the label area does not follow later screen size
        // changes; the width leaves a 10-pixel margin on the right.
        mDrawRect = new Rect(0, 0, Screen.width - 10, Screen.height);

        GUIStyleState state = new GUIStyleState();
        state.textColor = Color.black;

        mStyle = new GUIStyle();
        mStyle.normal = state;
        mStyle.contentOffset = new Vector2(2, 2);
        mStyle.fontSize = 10;
        mStyle.alignment = TextAnchor.LowerRight;
    }

    private void OnGUI()
    {
        StringBuilder sb = new StringBuilder();
        {
            // FindObjectsOfType runs for every listed type on every OnGUI call, which Unity can
            // invoke several times per frame.
            sb.AppendLine(string.Format("All {0} =", FindObjectsOfType(typeof(UnityEngine.Object)).Length));
            sb.AppendLine(string.Format("Textures {0} =", FindObjectsOfType(typeof(Texture)).Length));
            sb.AppendLine(string.Format("AudioClips {0} =", FindObjectsOfType(typeof(AudioClip)).Length));
            sb.AppendLine(string.Format("Meshes {0} =", FindObjectsOfType(typeof(Mesh)).Length));
            sb.AppendLine(string.Format("Materials {0} =", FindObjectsOfType(typeof(Material)).Length));
            sb.AppendLine(string.Format("GameObjects {0} =", FindObjectsOfType(typeof(GameObject)).Length));
            sb.AppendLine(string.Format("Components {0} =", FindObjectsOfType(typeof(Component)).Length));
        }

        GUI.Label(mDrawRect, new GUIContent(sb.ToString()), mStyle);
    }
}
