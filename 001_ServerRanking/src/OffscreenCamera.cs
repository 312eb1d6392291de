/*
 * Holds a RenderTexture target and a UIRoot reference, and turns its Camera off in Awake so Unity
 * does not render it automatically each frame.
 */
using UnityEngine;

/**
 * @brief レンダリングターゲットにレンダリングするカメラ
 */
public class OffscreenCamera : MonoBehaviour
{
    /**
	 * @brief レンダリングターゲットとなるRenderTexture.
	 */
    public RenderTexture texture { get; private set; }

	public UIRoot mRoot;

    private void Awake()
    {
        this.GetComponent<Camera>().enabled = false;
    }
}
