/*
 * Drives a scene state through load and unload waits. Each Update checks the load or unload flags
 * set by the coroutines below before changing the status, and on load it also waits for the fade
 * reported by the GameStateMain object found in Start. Start must run before Update, because the
 * LOAD_WAIT branch reads that object.
 */
using System.Collections;
using System.Collections.Generic;
 
using UnityEngine;
 
public class GameStateEvent : GameState
{
    public enum STATE
    {
        LOAD_WAIT,
        UNLOAD_WAIT,
        INIT,
		MAIN,	    	// Main.
		WAIT,
    };
    GameStateMain mGameState;
    Camera mCamera;
    StatusManager<STATE> mState = new StatusManager<STATE>(STATE.LOAD_WAIT);
    
    public override void Start () 
    {
        base.Start();
		mGameState = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
    }
    
    public override void Unload()
    {
		base.Unload();
    }
	
	public void OnDestroy()
	{
	}
 
    public override void Update()
    {
        switch (mState.GetStatus())
        {
            case STATE.LOAD_WAIT:
            if (isLoadFinished() && mGameState.IsFadeFinished)
            {
               mState.Change(STATE.INIT);
            }
            break;

            case STATE.UNLOAD_WAIT:
            if (isUnloadFinished())
            {
                mState.Change(STATE.WAIT);
            }
            break;
        }
        
        mState.Update();
    }
    
    public override IEnumerator LoadGameState()
    {
		// Calls the finished hook before yielding once, so no loading work happens in between.
		LoadGameStateFinished();
		yield return 0;
    }
    
    public override IEnumerator UnloadGameState()
    {
		UnloadGameStateFinished();
 		yield return 0;
    }
}
