/*
 * Builds and animates a loading-tips panel. Make instantiates the View_Tips prefab under a parent
 * and calls Init to store the tip and character data. Unity's Start then lays out sprites and
 * labels according to the tip kind. Update drives the "Loading" label, cycling localized keys
 * every 0.7 seconds of real time until SetTapGo switches it to a pulsing prompt. mTipsIndex is
 * shared by both modes: it is a key index while cycling and an angle in degrees after SetTapGo.
 */
using UnityEngine;
using SelvanoLib.Unity;
using System.Collections.Generic;

public class TipsMaker : UIController {

	TipsData mTipsData;
	TipsCharacterData mTipsCharacterData;
	List<string> mTipsKeys;

	int mTipsIndex;
	float mTipsTime;

	bool mbTapGo;

	static readonly List<string> DEFAULT_TIPS_TEXT_KEYS = new List<string>
	{
		"Tips_Loading00",
		"Tips_Loading01",
		"Tips_Loading02",
		"Tips_Loading03",
	};

	[SerializeField]
	int	BootTitleSpaceingX = 5;
	[SerializeField]
	int	BootTitleSpaceingY = 2;
	[SerializeField]
	int	BootDescWidth = 550;
	[SerializeField]
	int	BootDescHeight = 550;
	[SerializeField]
	int	BootDescSpaceingX = 5;
	[SerializeField]
	int	BootDescSpaceingY = 9;
	[SerializeField]
	public GameObject BootAnchor;
	[SerializeField]
	public GameObject BootLineAnchor;
	[SerializeField]
	public GameObject BootDescAnchor;

	[SerializeField]
	public GameObject PuzzleAnchor;




	#region Static Methods

	/// <summary>
	/// Initはしてあります
	/// </summary>
	public static TipsMaker Make( GameObject parent, TipsData tips, TipsCharacterData character )
	{
		GameObject	obj = Object.Instantiate( Resources.Load( "UI/Tips/View_Tips") ) as GameObject;
		obj.transform.SetParent(parent.transform, false);
		TipsMaker	ret = obj.GetComponent<TipsMaker>();
		// Init has to run here, before Unity calls Start, because InitDisp reads mTipsData,
		// mTipsCharacterData and mTipsKeys.
		ret.Init(tips, character);
		return ret;
	}

	#endregion


	#region Methods


	public void Init( TipsData tips,TipsCharacterData character )
	{
		mTipsData = tips;
		mTipsCharacterData = character;
        mTipsKeys = DEFAULT_TIPS_TEXT_KEYS;
        mTipsIndex = 0;
		// Real time is used, so the 0.7 second check in Update still advances when Time.timeScale
		// is zero; the first key change comes about 0.7 seconds after Init.
		mTipsTime = Time.realtimeSinceStartup;
	}

	void Start()
	{
		InitDisp();
	}

	void InitDisp()
	{
		InitSprites();
		InitLabels();

		// Three layouts. BOOT hides the boards and icon and moves title, line and description onto
		// the boot anchors. A positive IconNo shows that icon. Any other tip hides the large board
		// and icon and moves the inner board and description to PuzzleAnchor.
		if ( mTipsData.Kind == TipsData.KindT.BOOT )
		{
			NGUITools.SetActive( Sprites["BordS"].gameObject,	false );
			NGUITools.SetActive( Sprites["Tips"].gameObject,	false );
			NGUITools.SetActive( Sprites["InnerBord"].gameObject,	false );

			Labels["Title"].transform.SetParent( BootAnchor.transform, false );
			Sprites["Line"].transform.SetParent( BootLineAnchor.transform, false );
			Labels["Desc"].transform.SetParent( BootDescAnchor.transform, false );

			Labels["Title"].spacingX	= BootTitleSpaceingX;
			Labels["Title"].spacingY	= BootTitleSpaceingY;

			Labels["Desc"].SetDimensions( BootDescWidth, BootDescHeight );
			Labels["Desc"].spacingX		= BootDescSpaceingX;
			Labels["Desc"].spacingY		= BootDescSpaceingY;

			Sprites["Mask"].color			=new Color( 200.0f / 255.0f, 230.0f / 255.0f, 120.0f / 255.0f );
		}
		else
		if ( mTipsData.IconNo > 0 )
		{
			NGUITools.SetActive( Sprites["BordS"].gameObject,	false );
			Sprites["Tips"].SetSpriteImageName( mTipsData.IconNo + "", Vector3.one, false );
		}
		else
		{
			NGUITools.SetActive( Sprites["BordL"].gameObject,	false );
			NGUITools.SetActive( Sprites["Tips"].gameObject,	false );
	
			Sprites["InnerBord"].transform.SetParent( PuzzleAnchor.transform, false );
			Labels["Desc"].transform.SetParent( PuzzleAnchor.transform, false );

		}

		Labels["Title"].SetLabelText( mTipsData.Title );
		Labels["Desc"].SetLabelText( mTipsData.Description );
		if ( mTipsData.Kind == TipsData.KindT.BOOT )
		{
			Labels["Desc"].fontSize	= 24;
		}

		Sprites["Character"].SetSpriteImageName( mTipsCharacterData.IconNo + "", Vector3.one, false );
		Labels["CharacterName"].SetLabelText( mTipsCharacterData.Name );
		Labels["Loading"].SetLabelText( string.Format( Localization.Get( mTipsKeys[0] )) );
		RegistAtlasToSDGraphics();
	}


	void Update()
	{
		UILabel lbl = Labels["Loading"];

		if ( mbTapGo )
		{
			if ( lbl != null )
			{
				// The angle advances 9 degrees per frame and wraps at 360, so one fade cycle lasts
				// 40 frames. Alpha = sin*0.5+0.5 stays within 0 to 1.
				mTipsIndex +=9;
				if ( 360 <= mTipsIndex )
				{
					mTipsIndex	=0;
				}
				
				lbl.alpha		= Mathf.Sin( mTipsIndex * Mathf.Deg2Rad ) * 0.5f + 0.5f;

			}
		}
		else
		{
			if ( lbl != null && mTipsKeys != null && 0 < mTipsKeys.Count )
			{
				float	timeRealtime	= Time.realtimeSinceStartup;
				if ( 0.7f < timeRealtime - mTipsTime )
				{
					mTipsIndex ++;
					// With the four default keys the index runs 0, 1, 2, 3, 0.
					mTipsIndex	%=mTipsKeys.Count;
					mTipsTime	=timeRealtime;

					string s = string.Empty;
			
					s = string.Format( Localization.Get( mTipsKeys[mTipsIndex] ) );
					// An empty localization result falls back to the first loading key, so the
					// label never goes blank.
					if ( string.IsNullOrEmpty( s ) )
					{
						s = string.Format( Localization.Get( "Tips_Loading00" ) );  
					}
					lbl.SetLabelText( s );
				}
			}
		}
	}

	public void SetTapGo()
	{
		mbTapGo = true;
		UILabel lbl = Labels["Loading"];
		lbl.SetLabelText( Localization.Get("Tips_TapGo") );  
		// Starting at 90 degrees makes sin 1, so the pulse begins near full alpha.
		mTipsIndex	=90;
	}

	#endregion
}
