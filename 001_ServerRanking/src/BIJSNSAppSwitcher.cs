/*
 * Tracks a hand-off to an outside app and turns the return to the game into the result of the
 * pending request. SetSpawn arms or clears the hand-off with a request number, OnSuspned and
 * OnResume set backtogame, and Update acts once both spawn and backtogame are set, replying only
 * if the armed number still equals the current one.
 */
using UnityEngine;

/// <summary>
/// App switcher SNS base class
/// </summary>
public class BIJSNSAppSwitcher : BIJSNSNone {
	
	//-------------------------------------------------------------
	// member variables
	//-------------------------------------------------------------
	protected bool spawn;
	protected bool backtogame;
	protected int  spawnSeqNo;
		
	//-------------------------------------------------------------
	// Constructor
	//-------------------------------------------------------------
	public BIJSNSAppSwitcher() {
	}

	//-------------------------------------------------------------
	// Override methods
	//-------------------------------------------------------------
	protected virtual bool IsEnableSwitching() { return true; }
	
	public override void Update(){
		base.Update();
		
		// spawned SNS activity
		// -----------------------------
		if (IsEnableSwitching() && spawn && backtogame == true) {
			// back to game
			JALTAROLog.I("@@@ SNS @@@ "+ToString()+" BACK TO GAME :: CUR[#"+CurrentSeqNo+"]  SPAWN:[#"+spawnSeqNo+"]");
			// A mismatch means the request that opened the other app is no longer current, so only
			// the spawn flag is dropped and no result is set.
			if (CurrentSeqNo == spawnSeqNo) {
				CurrentRes = OnBackToGameResult(CurrentReq);
				ChangeStep(STEP.COMM_RESULT);
				spawnSeqNo = 0;
				
			} else {
				JALTAROLog.I("Unknown application swittch: CUR[#"+CurrentSeqNo+"] SPAWN[#"+spawnSeqNo+"]");
				// no-op
			}
			spawn = false;
		}
	}
	protected virtual void SetSpawn(int seqno) {
		// Zero clears the hand-off; any other number arms it with backtogame reset, so only a
		// resume arriving after this call can complete it.
		if (seqno == 0) {
			spawn = false;
			backtogame = false;
			spawnSeqNo = 0;
		} else {
			spawn = true;
			backtogame = false;
			spawnSeqNo = seqno;
		}
	}
	
	public override void OnResume() {
		JALTAROLog.I("@@@ SNS @@@ "+ToString()+" RESUME");
		backtogame = true;
	}
	
	public override void OnSuspned() {
		JALTAROLog.I("@@@ SNS @@@ "+ToString()+" SUSPEND");
		backtogame = false;
	}
	
	protected virtual Response OnBackToGameResult(Request req) {
		JALTAROLog.I("@@@ SNS @@@ "+ToString()+" BACK TO GAME SUCCESS");
		return new Response(Response.SUCCESS, "Back to game");
	}
}
