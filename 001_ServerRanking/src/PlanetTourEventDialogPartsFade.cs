/*
 * Fades every UIWidget under its GameObject between fully visible and invisible with iTween. Reset
 * applies the final state at once. TweenMove activates the object when showing and tweens alpha
 * from its current value over half a second through UpdateValue. When hiding, it deactivates the
 * object in EndDispOff. isMove marks a running fade.
 */
using UnityEngine;
using System.Collections;
	
public class PlanetTourEventDialogPartsFade : MonoBehaviour
{
	public bool isMove;

	/// <summary>
	/// Last applied alpha, used as the tween start so that an interrupted fade continues from where
	/// it stopped.
	/// </summary>
	float alpha = 1.0f;
	
	void Start()
	{
	}

	public void Init()
	{
	}

	void SetAlpha(float a)
	{
		alpha = a;
		
		// Widgets are gathered on each call, so children added later are also faded.
		UIWidget[] comps = GetComponentsInChildren<UIWidget>();
		foreach(UIWidget comp in comps)
		{
			comp.alpha = alpha;
		}
	}

	public void Reset(bool enable)
	{
		isMove = false;
		
		if(true == enable)
		{
			NGUITools.SetActive(gameObject, true);
			SetAlpha(1.0f);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
			SetAlpha(0.0f);
		}
		
		iTween.Stop(gameObject);
	}
	
	public void TweenMove(bool disp)
	{
		isMove = true;
		iTween.Stop(gameObject);
		
		
		if(true == disp)
		{
			gameObject.SetActive(true);
		}
		
		float toAlpha = (true == disp) ? 1.0f : 0.0f;
		
		iTween.EaseType easeType = iTween.EaseType.easeOutQuad;
		iTween.LoopType loopType = iTween.LoopType.none;
		float t = 0.5f;
		
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("from", alpha);
		hash.Add("to", toAlpha);
		hash.Add("easeType", easeType);
		hash.Add("loopType", loopType);
		hash.Add("time", t);
		hash.Add("onupdate", "UpdateValue");
		hash.Add("onupdatetarget", gameObject);
		if(false == disp)
		{
			hash.Add("oncomplete", "EndDispOff");
			hash.Add("oncompletetarget", gameObject);
		}
		else
		{
			hash.Add("oncomplete", "EndMove");
			hash.Add("oncompletetarget", gameObject);
		}
		iTween.ValueTo(gameObject, hash);
	}
	void UpdateValue(float value)
	{
		SetAlpha(value);
	}
	
	void EndDispOff()
	{
		isMove = false;
		gameObject.SetActive(false);
	}

	void EndMove()
	{
		isMove = false;
	}
}
