/*
 * One clickable treasure box button. Create picks a sprite name from the ID and open state and
 * routes clicks to OnPushed. OnPushed passes the box to the stored callback only while the box is
 * closed. OpenBox switches to the open sprite, hides the button while a one-shot open animation
 * plays, then shows it again and calls its callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlanetTourTresureBox : MonoBehaviour
{
	public int ID;
	private Action<PlanetTourTresureBox> callback;
	private UIImageButton button;
	private int depth;
	bool isOpen;
	
	public void Create(int ID, Action<PlanetTourTresureBox> callback, JALTAROImage atlas, bool isOpen, int depth)
	{
		this.ID = ID;
		this.callback = callback;
		this.depth = depth;
		this.isOpen = isOpen;
		// Three sprite variants cycle by ID. Closed names are 67, 69 or 71 for ID % 3 of 0, 1 or
		// 2, and open names are one higher. For example, ID 4 gives 69 closed and 70 open.
		string textureName  = String.Empty + (((isOpen == true) ? 68 : 67) + ID % 3 * 2);

		button = Util.CreateImageButton("ButtonHowTo", this.gameObject, atlas);
		Util.SetImageButtonInfo(button, 
		                        textureName, 
		                        textureName, 
		                        textureName,
		                        depth, 
		                        new Vector3(0,0,0),
		                        Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnPushed", UIButtonMessage.Trigger.OnClick);
	}

	public void OpenBox(SsAnimation anim, Action callback)
	{
		// Marking the box open first makes OnPushed ignore any later click.
		isOpen = true;
		string textureName = String.Empty + (68 + ID % 3 * 2);
		Util.SetImageButtonGpathic(button, textureName, textureName, textureName);
		StartCoroutine(WaitOpenBox(anim, callback));
	}

	IEnumerator WaitOpenBox(SsAnimation anim, Action callback)
	{
		NGUITools.SetActive(button.gameObject, false);
		var obj = Util.CreateGameObject("BoxOpenAnim", this.gameObject);
		UISsSprite tre = obj.AddComponent<UISsSprite>();
		tre.Animation = anim;
		tre.depth = depth + 1;
		tre.PlayCount = 1;
		tre.Play();

		while (!tre.IsAnimationFinished())
		{
			yield return null; 
		}
		
		Destroy(tre.gameObject);
		NGUITools.SetActive(button.gameObject, true);
		callback();
	}

	public void OnPushed(GameObject go)
	{
		if(isOpen == true)
			return;

		callback(this);
	}
	
}
