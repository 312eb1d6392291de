/// <summary>
/// Declares two contracts with no behaviour of their own: a handler that exposes state flags and
/// enable switches for connection, banner, reward, offer, guidance and ad id, with calls to
/// connect, show or close them, and an offer wall with init, open, close, pause and closed-callback
/// members.
/// </summary>
public interface BRABETIANoahHandler
{
    bool IsConnecting { get; }
    bool IsConnected { get; }
    bool IsBannering { get; }
    bool IsBannered { get; }
    bool IsRewarding { get; }
    bool IsRewarded { get; }
    bool IsOffering { get; }
    bool IsOffered { get; }
    bool IsGuided { get; }
    bool BannerEnabled { get; }
    bool RewardEnabled { get; }
    bool OfferEnabled { get; }
    bool AdIdEnabled { get; }

    void Connect(bool force);
    bool ShowBanner();
    void CloseBanner();
    bool ShowRewardNotice();
    bool OpenOffer();
    void CloseOffer();
    void Close();

}

public interface BRABETIAOfferWall
{
    void HandleApplicationPause(bool pauseStatus);
    bool IsOfferWallOpend { get; }
    bool Init();
    bool OpenOffer();
    void CloseOffer();
    void OnOfferWallClosed(string result);
}
