/*
 * Shows one wallpaper slot with its name, icon and an optional wobbling new mark, and passes taps
 * to the page's callback. A slot with null data becomes an empty placeholder that cannot be
 * tapped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class View_WallpaperThumbnail : MonoBehaviour
{
	public UISprite UISprite;
	public UILabel UIName;
	public UISprite UIIcon;
	public UISprite UINewIcon;

	private bool isNew;
	private Wallpaper data;
	public Wallpaper Data { get { return data; } }
	private Action<View_WallpaperThumbnail> DidTapEvent;

	public void Init(int idx, Wallpaper _data, Vector2 relative, Action<View_WallpaperThumbnail> didTap, bool isNew)
	{
		data = _data;
		DidTapEvent = didTap;
		this.isNew = isNew;

		gameObject.name = "Thumbnail_" + idx;

		// x is shifted so that 0.5 becomes the anchor centre, and y is negated.
		GetComponent<UIAnchor>().relativeOffset = new Vector2(relative.x - 0.5f, -1f * relative.y);

		if (IsEmpty)
		{
			UIName.text = "------";
			GetComponent<Collider>().enabled = false;
			UIIcon.enabled = false;
			UINewIcon.enabled = false;
		}
		else
		{
			UIName.text = data.DispName;
			Util.SetSpriteAtlas(this.UISprite, Res.WALLPAPER_IMAGE(_data.ID));
			this.UISprite.spriteName = "" + (data.IconNo);

			UINewIcon.enabled = this.isNew;
			if (this.isNew) { StartCoroutine(DoNewEffect(UINewIcon)); }
		}
	}

	private void OnDestroy()
	{
		DidTapEvent = null;
	}

	private IEnumerator DoNewEffect(UISprite sprite)
	{
		float angle = 0f;
		int count = 0;
		while (true)
		{
			if (sprite != null && sprite.enabled)
			{
				yield return new WaitForSeconds(2400f / 1000f);
				angle = 0f;
				count = 0;

				// Each pass wobbles the mark four times through ±10 degrees at 1569.064 degrees a
				// second, about 0.92 s, after a 2.4 s rest. The loop ends once the sprite is gone
				// or disabled, which is checked only between passes.
				while (count < 4)
				{
					angle += Time.deltaTime * 1569.064f;
					if (angle > 360f)
					{
						angle -= 360f;
						count++;
					}
					float rot = 10f * Mathf.Sin(angle * Mathf.Deg2Rad);
					sprite.transform.localRotation = Quaternion.Euler(0f, 0f, rot);
					yield return 0;
				}
				sprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				yield return 0;
			}
			else
			{
				angle = 0f;
				break;
			}
		}
	}

	private void DidTap()
	{
		if (IsEmpty) { return; }
		DidTapEvent(this);

		if (isNew)
		{
			UINewIcon.enabled = false;
			isNew = false;
		}
	}

	private bool IsEmpty { get { return data == null; } }
}
