/*
 * Multiplies a UI widget's color alpha by a factor, relative to the alpha captured by Init, so a
 * fade keeps each widget's own opacity.
 */
using UnityEngine;

public class AlphaAnimationParamater : MonoBehaviour
{
	private float startAlpha;

	public void Init()
	{
		this.startAlpha = base.GetComponent<UIWidget>().alpha;
	}

	public void UodateAlpha(float alpha)
	{
		UIWidget component = base.GetComponent<UIWidget>();
		Color color = component.color;
		color.a = this.startAlpha * alpha;
		component.color = color;
	}
}
