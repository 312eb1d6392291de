/*
 * Slides its GameObject between two local positions with iTween. Init records the shown and hidden
 * positions, and Reset snaps to one of them and cancels any tween. TweenMove eases to a position
 * over half a second. isMove stays true until iTween calls EndDispOff on completion, which also
 * runs the stored callback once.
 */
using System;
using UnityEngine;
using System.Collections;

public class PlanetTourEventDialogParts : MonoBehaviour
{
	public Vector3 EnablePos;
	public Vector3 DisenablePos;
	public bool isMove;

	Action callBack;
	
	void Start()
	{
	}

	public void Init(Vector3 enbalepos, Vector3 disenablepos)
	{
		EnablePos = enbalepos;
		DisenablePos = disenablepos;
	}

	public void Reset(bool enable = true)
	{
		isMove = false;

		if(true == enable)
		{
			transform.localPosition = EnablePos;
		}
		else
		{
			transform.localPosition = DisenablePos;
		}

		iTween.Stop(gameObject);
	}

	public void TweenMove(bool disp, Action callback = null)
	{
		iTween.Stop(gameObject);
		
		isMove = true;
		if(true == disp)
		{
		}
		
		Vector3 toPos = (true == disp) ? EnablePos : DisenablePos;
		
		iTween.EaseType easeType = iTween.EaseType.easeOutQuad;
		iTween.LoopType loopType = iTween.LoopType.none;
		float t = 0.5f;
		
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("position", toPos);
		hash.Add("easeType", easeType);
		hash.Add("loopType", loopType);
		hash.Add("time", t);
		hash.Add("oncomplete", "EndDispOff");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, hash);

		// A null callback keeps any earlier stored one, which then fires at the end of this move.
		if(null != callback)
		{
			callBack = callback;
		}
	}

	void EndDispOff()
	{
		if(null != callBack)
		{
			callBack();
			callBack = null;
		}

		isMove = false;
	}
}
