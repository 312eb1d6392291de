/*
 * A screen built from a prefab calls the Init methods once the prefab is in place, to index its
 * widgets by object name. IsEnableButtons then switches every indexed collider at once.
 * RegistAtlasToSDGraphics fills Sprites itself if it is still unset. The extension class hands
 * widget setters to Util.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SelvanoLib.Unity
{
	// Base of the prefab-built screens: indexes the prefab's sprites, labels and buttons (colliders) by object name.
	public class UIController : MonoBehaviour
	{
		public Dictionary<string, UISprite> Sprites { get; private set; }
		public Dictionary<string, UILabel> Labels { get; private set; }
		public Dictionary<string, Collider> Buttons { get; private set; }
		public bool IsDestroyed { get; private set; }

		bool mIsEnableButtons = true;
		public bool IsEnableButtons
		{
			get { return mIsEnableButtons; }
			// The flag is kept even before InitButtons; with no Buttons yet only the field
			// changes, and InitButtons reapplies it.
			set
			{
				mIsEnableButtons = value;
				if (Buttons == null)
				{
					return;
				}
				foreach (Collider c in Buttons.Values)
				{
					if (c != null)
					{
						c.enabled = value;
					}
				}
			}
		}

		/// <summary>
		/// Includes go itself and inactive children. The first component found for a name wins, so
		/// two same-named colliders give a single entry.
		/// </summary>
		static Dictionary<string, T> Collect<T>(GameObject go) where T : Component
		{
			Dictionary<string, T> dict = new Dictionary<string, T>();
			foreach (T c in go.GetComponentsInChildren<T>(true))
			{
				if (!dict.ContainsKey(c.name))
				{
					dict[c.name] = c;
				}
			}
			return dict;
		}

		public void InitSprites()
		{
			Sprites = Collect<UISprite>(gameObject);
		}

		public void InitLabels()
		{
			Labels = Collect<UILabel>(gameObject);
		}

		public void InitButtons()
		{
			Buttons = Collect<Collider>(gameObject);
			IsEnableButtons = mIsEnableButtons;
		}

		// Anchors without a camera follow the UI camera.
		public void InitAnchor()
		{
			GameObject camGO = GameObject.Find("Camera");
			Camera cam = camGO != null ? camGO.GetComponent<Camera>() : null;
			foreach (UIAnchor anchor in GetComponentsInChildren<UIAnchor>(true))
			{
				if (anchor.uiCamera == null)
				{
					anchor.uiCamera = cam;
				}
			}
		}

		public void AddDepthAllWidget(int add)
		{
			// Every widget, inactive ones too, moves by the same amount, keeping their order:
			// depths 2 and 5 with add 10 become 12 and 15.
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				w.depth += add;
			}
		}

		// Makes the prefab's atlases that are on-demand images (Res.ONDEMAND_IMAGES) known to SDGraphics.LoadImage.
		public void RegistAtlasToSDGraphics()
		{
			if (Sprites == null)
			{
				InitSprites();
			}
			HashSet<UIAtlas> done = new HashSet<UIAtlas>();
			foreach (UISprite s in Sprites.Values)
			{
				// done.Add returns false for an atlas already seen, so each shared atlas is
				// checked once.
				if (s == null || s.atlas == null || !done.Add(s.atlas))
				{
					continue;
				}
				string name = s.atlas.name;
				// Compares the atlas name with each entry's file name without folder or extension:
				// dir/ui_a.png matches an atlas named ui_a.
				if (Array.FindIndex(Res.ONDEMAND_IMAGES, i => Path.GetFileNameWithoutExtension(i) == name) >= 0)
				{
					SDGraphics.RegistImage(s.atlas);
				}
			}
		}

		protected virtual void OnDestroy()
		{
			IsDestroyed = true;
		}
	}
}

namespace SelvanoLib.Unity
{
	// Widget shorthands the screens call on their sprites and labels.
	public static class UIWidgetExtensions
	{
		public static void SetSpriteImageName(this UISprite sprite, string imageName, Vector3 scale, bool flip)
		{
			Util.SetSpriteImageName(sprite, imageName, scale, flip);
		}

		public static void SetLabelText(this UILabel label, string text)
		{
			Util.SetLabelText(label, text);
		}
	}
}
