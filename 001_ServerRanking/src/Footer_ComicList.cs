/*
 * Bottom bar shared by the comic screens. It slides in from below, shifts its parts for the safe
 * area, shows the player's comic ticket count and forwards page and return taps to callbacks that
 * the active dialog swaps in and out. Close slides the bar back down, runs the close callback and
 * destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelvanoLib.Unity;
using System.Runtime.CompilerServices;

public class Footer_ComicList : UIController
{
    private System.Action mPageCallback;
    private System.Action mCloseCallback;
    private System.Action mReturnCallback;
	/// <summary>
	/// Last ticket count written to the label; Update rewrites the label only when the player's
	/// count differs from it.
	/// </summary>
	private int oldTicketNum = -1;
    [SerializeField]
    private GameObject mButtonPage;
    [SerializeField]
    private GameObject mExPage;
    [SerializeField]
    private GameObject mButtonReturn;
    
    public Footer_ComicList()
    {
    }

    /// <summary>
    /// didClose runs only from CloseRoutine, after the slide-out and before the object is
    /// destroyed.
    /// </summary>
    public static Footer_ComicList Create(Transform parent, System.Action didClose)
    {
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Comic/Footer_ComicList"));
        obj.transform.SetParent(parent.transform, false);
        obj.transform.localPosition = new Vector3(0.0F, 0.0F, 0.0F);
        Footer_ComicList script = obj.GetComponent<Footer_ComicList>();
        script.mCloseCallback = didClose;
        return script;
    }
    
    protected void OnDestroy()
    {
        base.OnDestroy();
    }
    
    private IEnumerator Start()
    {
        InitDisp();

        // Each widget is shifted by the matching safe-area edge. On 2:1 screens a fixed extra
        // offset is added: 35 for the cancel button and -35 for the ticket box.
        float by = SDGraphics.SafeArea.EdgeBotomY;
        float rx = SDGraphics.SafeArea.EdgeRightX;
        float lx = SDGraphics.SafeArea.EdgeLeftX;

        float adj_csl_btn_x = 0f;
        float adj_page_btn_x = 0f;
        float adj_ticket_x = 0f;
        
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            adj_csl_btn_x = 35f;
            adj_page_btn_x = 0f;
            adj_ticket_x = -35f;
        }

        // SafeAreaAdjust
        Sprites["basesheet"].height += (int)by;
        Buttons["CancelButton"].transform.localPosition += new Vector3(-rx + adj_csl_btn_x, by, 0);
        Buttons["PageButton"].transform.localPosition += new Vector3(adj_page_btn_x, by, 0);
        Sprites["ticket_box"].transform.localPosition += new Vector3(lx + adj_ticket_x, by, 0);


        Labels["ticket_num_text"].text = ""+SingletonMonoBehaviour<GameMain>.Instance.mPlayer.ComicTicket;
		oldTicketNum = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.ComicTicket;
        IsEnableButtons = false;
        // The bar starts 100 units low and tweens up over 0.5 seconds with buttons disabled;
        // CloseRoutine reverses the same movement.
        transform.localPosition += new Vector3(0.0F, -100.0F, 0.0F);
        TweenUtil.MoveBy(gameObject, new Vector3(0.0F, 100.0F, 0.0F), iTween.EaseType.linear, iTween.LoopType.none, 0.5F);
        yield return new WaitForSeconds(0.5F);
        IsEnableButtons = true;
        yield break;
    }


    public void Close()
    {
        StartCoroutine(CloseRoutine());
    }

    private IEnumerator CloseRoutine()
    {
        IsEnableButtons = false;
        TweenUtil.MoveBy(gameObject, new Vector3(0.0F, -100.0F, 0.0F), iTween.EaseType.linear, iTween.LoopType.none, 0.5F);
        yield return new WaitForSeconds(0.5F);
        if(mCloseCallback != null)
        {
            mCloseCallback();
        }
        UnityEngine.Object.Destroy(gameObject);
    }
    
    public void OnPageTap(GameObject _tapgo)
    {
        if(mPageCallback != null)
        {
            mPageCallback();
        }
    }

    public void OnReturnTap(GameObject _tapgo)
    {
        if(mReturnCallback != null)
        {
            mReturnCallback();
        }
    }
    
    private void InitDisp()
    {
        InitSprites();
        InitButtons();
        InitLabels();
        
        RegistAtlasToSDGraphics();
        
        UpdatePageExMark();
    }

    private void Update()
    {
		if(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.ComicTicket != oldTicketNum)
        {
            Labels["ticket_num_text"].text = ""+SingletonMonoBehaviour<GameMain>.Instance.mPlayer.ComicTicket;
			oldTicketNum = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.ComicTicket;
        }
    }

    public void SetPageCallback(System.Action _callback)
    {
        mPageCallback = _callback;
    }
    
    public void SetDisplayPage(bool _disp)
    {
        if(mButtonPage != null)
        {
            mButtonPage.SetActive(_disp);
            // Reset on the JellyUIButton is called on every show or hide of the page button.
            mButtonPage.GetComponent<JellyUIButton>().Reset();
        }
    }

    public void SetReturnCallback(System.Action _callback)
    {
        mReturnCallback = _callback;
    }
    
    public void SetDisplayClose(bool _disp)
    {
        if(mButtonReturn != null)
        {
            mButtonReturn.SetActive(_disp);
        }
    }
    
    public void UpdatePageExMark()
    {
        // The new-page mark is shown while IsLookedAll reports false in player data.
        mExPage.gameObject.SetActive(!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.IsLookedAll());
    }
}
