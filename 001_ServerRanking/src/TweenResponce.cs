/*
 * Holds three small tween-completion handlers. One forwards this object to a callback supplied by
 * the caller, one destroys this object, and one destroys a configured parent object.
 */
using UnityEngine;

public class TweenCallbackOnFinish : MonoBehaviour
{
	public delegate void OnFinish(GameObject sender);

	public OnFinish onTweenFinishCallback;

	public void OnTweenFinish()
	{
		if (onTweenFinishCallback != null)
		{
			onTweenFinishCallback(base.gameObject);
		}
	}
}
public class TweenDestroyOnFinish : MonoBehaviour
{
	public void OnTweenFinish()
	{
		Object.Destroy(base.gameObject);
	}
}
public class TweenResponce : MonoBehaviour
{
	public GameObject parentObject;

	public void OnMoveEnd()
	{
	}

	public void OnEndAnimeEnd()
	{
		Object.Destroy(parentObject.gameObject);
	}
}
