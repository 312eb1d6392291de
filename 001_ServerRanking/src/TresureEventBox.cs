/*
 * Shows one reward box as a BadgeAnimation whose replaceable parts are filled by what the box
 * holds: an item, medals only, or nothing. Init stores the atlas, animation, depth, reward data,
 * medal count and rarity, and must run before Unity calls Start. Start builds the animation, hangs
 * the item, rarity base and count label on its parts, and sizes a box collider. ChangeCloseAnim
 * later swaps in another animation with the rarity image on the first part and relies on Start
 * having created the badge.
 */
using UnityEngine;
using System.Collections.Generic;

public class TresureEventBox : MonoBehaviour
{
	JALTAROImage		_atlas;
	int				_depth;
	UISprite		_item;
	BadgeAnimation	_rw;

	E2RewardData _data1;

	SsAnimation		_anim;

	public RarityType _rare;
	int				_medal;

	public void Init( JALTAROImage atlas, SsAnimation anim, int depth, E2RewardData data1, int medal, RarityType rare, bool tapme )
	{
		_atlas = atlas;
		_depth = depth;
		_anim  = anim;

		_data1 = data1;
		_rare  = rare;
		_medal = medal;
	}

	void Awake()
	{
	}
	void Start()
	{
		Dictionary<string,string> replacement = new Dictionary<string,string>();

		// There are three cases: data present means an item, no data with medal > 0 means medals
		// only, and no data with no medals means empty. Only the empty case puts the rarity image
		// on change000; the others set the base part to "0".
		bool bmedalonly = (_data1 == null && _medal>0);
		bool bnoitem    = (_data1 == null && bmedalonly==false);

		if( !bnoitem )
		{
			replacement["base"] = "0";
		}
		else
		{
			// A rarity outside these four adds no replacement at all.
			switch( _rare )
			{
			case RarityType.COMMON :
				replacement["change000"] = "14";
				break;
			case RarityType.UNCOMMON :
				replacement["change000"] = "15";
				break;
			case RarityType.RARE :
				replacement["change000"] = "16";
				break;
			case RarityType.STARCOMP :
				replacement["change000"] = "150";
				break;
			}
		}

		_rw = Util.CreateGameObject("Badge", gameObject).AddComponent<BadgeAnimation>();
		_rw._sprite.depth = _depth;
		_rw.ChangeAnime(_anim, _atlas, replacement);
		_rw.transform.localPosition = new Vector3(0,0,0);

		if( bnoitem==false )
		{
			if( bmedalonly == false )
			{
				// GiftSendType 5 takes the companion atlas for this item id, and any other type
				// uses the HUD atlas.
				JALTAROImage atlasitem =  SDGraphics.LoadImage(_data1.GiftSendType==5 ? Res.GetCompanionAtrasType(_data1.ItemId) : Res.IMAGE.HUD);
				CreateItem(atlasitem, _data1.GetSpriteKey(), "change000" );

				// Rarity base image; any other rarity keeps "37", the same key as COMMON.
				string atlas="37";
				switch( _rare )
				{
				case RarityType.COMMON :
					atlas = "37";
					break;
				case RarityType.UNCOMMON :
					atlas ="83";
					break;
				case RarityType.RARE :
					atlas = "85";
					break;
				case RarityType.STARCOMP :
					atlas = "152";
					break;
				}
				CreateBase(_atlas,atlas,"base");

				// The count sheet appears only for more than one item; CreateNumLabel also refuses
				// counts of 1 or less.
				if ( _data1.ItemNum > 1)
				{
					CreateNumLabel(_atlas,_data1.ItemNum,"173","change001");
				}
			}
			else
			{
				JALTAROImage atlasitem =  SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
				CreateItem(atlasitem, "75", "change000" );

				string atlas="37";
				switch( _rare )
				{
				case RarityType.COMMON :
					atlas = "37";
					break;
				case RarityType.UNCOMMON :
					atlas ="83";
					break;
				case RarityType.RARE :
					atlas = "85";
					break;
				case RarityType.STARCOMP :
					atlas = "152";
					break;
				}
				CreateBase(_atlas,atlas,"base");

				if ( _medal > 1)
				{
					CreateNumLabel(_atlas, _medal, "173", "change001");
				}
			}
		}

		BIJNGUIImage bng = null;
		// Only when the atlas is a BIJNGUIImage does it get a collider sized from sprite "150"
		// with its padding; if that sprite is missing, the size is 0 by 0.
		if ( _atlas is BIJNGUIImage )
		{
			BoxCollider col = gameObject.AddComponent<BoxCollider>();
			bng = (BIJNGUIImage) _atlas;
			UISpriteData spdata = bng.Atlas.GetSprite("150");

			int w=0;
			int h=0;

			if( spdata != null )
			{
				w = Mathf.RoundToInt( spdata.width  + spdata.paddingLeft + spdata.paddingRight );
				h = Mathf.RoundToInt( spdata.height + spdata.paddingTop  + spdata.paddingBottom );
			}

			col.size = new Vector3(w,h,1.0f);
		}
	}

	/// <summary>
	/// Needs _rw from Start, and uses the same rarity mapping as the empty-box case.
	/// </summary>
	public void ChangeCloseAnim( SsAnimation anim )
	{
		_anim = anim;

		Dictionary<string,string> replacement = new Dictionary<string,string>();
		switch( _rare )
		{
		case RarityType.COMMON :
			replacement["change000"] = "14";
			break;
		case RarityType.UNCOMMON :
			replacement["change000"] = "15";
			break;
		case RarityType.RARE :
			replacement["change000"] = "16";
			break;
		case RarityType.STARCOMP :
			replacement["change000"] = "150";
			break;
		}
		_rw.ChangeAnime(anim, _atlas, replacement);
	}

	/// <summary>
	/// Hangs the sprite on a transform created for the named animation part so it follows that
	/// part. Depth order runs box, item +1, base +2, count sheet +3, count text +4.
	/// </summary>
	void CreateItem(JALTAROImage atlasImage, string key, string parentName)
	{
		string pname = parentName;
		UISsPart part = _rw.GetComponent<UISsSprite>().GetPart(pname);
		_item = Util.CreateSprite("item",part.CreateTransform(_rw.gameObject.layer).gameObject, atlasImage);
		Util.SetSpriteInfo(_item, key, _depth + 1, Vector3.zero, Vector3.one, false);
		_item.SetDimensions(45,45);

		_item.transform.localPosition = new Vector3(0,6,0);
	}

	void CreateBase(JALTAROImage atlasImage, string key, string parentName)
	{
		string pname = parentName;
		UISsPart part = _rw.GetComponent<UISsSprite>().GetPart(pname);
		// Also overwrites _item, so after Start on a filled box, _item refers to the base sprite.
		_item = Util.CreateSprite("item",part.CreateTransform(_rw.gameObject.layer).gameObject, atlasImage);
		Util.SetSpriteInfo(_item, key, _depth + 2, Vector3.zero, Vector3.one, false);

		_item.transform.localPosition = new Vector3(0,0,0);
	}

	void CreateNumLabel(JALTAROImage atlasImage,int num,string key,string parentName)
	{
		if( num <= 1 )
		{
			return;
		}

		string pname = parentName;
		UISsPart part = _rw.GetComponent<UISsSprite>().GetPart(pname);
		UISprite bg = Util.CreateSprite("sheet",part.CreateTransform(_rw.gameObject.layer).gameObject, atlasImage);
		Util.SetSpriteInfo(bg, key, _depth + 3, Vector3.zero, Vector3.one, false);

		UILabel label = Util.CreateLabel("numlabel", bg.gameObject,SDGraphics.LoadFont());
		Util.SetLabelInfo(label,string.Empty, _depth+4,new Vector3(0,0,0),16,0,0,UIWidget.Pivot.Center);
		// Text is the multiplication sign followed by the count, for example "×3".
		Util.SetLabelText(label,"×" + num);
		DialogBase.SetDialogLabelEffect(label);
		label.color = Color.white;
	}
}
