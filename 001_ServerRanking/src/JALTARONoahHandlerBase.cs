/*
 * Supplies default behaviour for the Noah library callbacks and the BRABETIANoahHandler members.
 * Every feature switch reports false, and each Show or Open method returns false without acting.
 * Every callback and Close does nothing. Subclasses override the parts they support and update the
 * state flags through their protected setters.
 */
using UnityEngine;
using System.Linq;

public class JALTARONoahHandlerBase : MonoBehaviour, NoahUnity.NoahHandlerInterface, BRABETIANoahHandler
{
	/// <summary>
	/// These flags are never set here, so they stay false unless a subclass changes them.
	/// </summary>
	public bool IsConnecting { get; protected set; }
	public bool IsConnected { get; protected set; }
	public bool IsBannering { get; protected set; }
	public bool IsBannered { get; protected set; }
	public bool IsRewarding { get; protected set; }
	public bool IsRewarded { get; protected set; }
	public bool IsOffering { get; protected set; }
	public bool IsOffered { get; protected set; }

	public bool IsGuided { get; protected set; }

	/// <summary>
	/// A subclass enabling a feature should override both its switch and the matching Show or Open
	/// method. The base methods still return false.
	/// </summary>
	public virtual bool BannerEnabled { get { return false; } }
	public virtual bool RewardEnabled { get { return false; } }
	public virtual bool OfferEnabled { get { return false; } }
	public virtual bool AdIdEnabled { get { return false; } }

	// called from noah lib
	public virtual void Connect(bool force) {}

	/// <summary>
	/// A false result means nothing was shown or opened.
	/// </summary>
	public virtual bool ShowBanner() { return false; }
	public virtual void CloseBanner() {}

	public virtual bool ShowRewardNotice() { return false; }

	public virtual bool OpenOffer() { return false; }
	public virtual void CloseOffer() {}

	// --------------------------------------------------
	// called from host application , when unity exiting
	public virtual void Close() {}

	// --------------------------------------------------
	// called from noah lib
	public virtual void On15minutes() {}
	/// <summary>
	/// Each callback receives one string argument, which the base ignores. A subclass must override
	/// a callback to react to that event.
	/// </summary>
	public virtual void OnCommit(string arg) {}
	public virtual void OnConnect(string arg) {}
	public virtual void OnDelete(string arg) {}
	public virtual void OnGetPoint(string arg) {}
	public virtual void OnGUID(string arg) {}
	public virtual void OnPurchased(string arg) {}
	public virtual void OnUsedPoint(string arg) {}
	public virtual void OnBannerView(string arg) {}
	public virtual void OnReview(string arg) {}
	public virtual void OnRewardView(string arg) {}
	public virtual void OnOffer(string arg) {}
	public virtual void OnShop(string arg) {}
	public virtual void NoahBannerWallViewControllerDidFnish(string arg) {}
	public virtual void NoahOfferViewControllerDidDisappear(string arg) {}
}
