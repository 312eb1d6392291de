/*
 * Declares the callbacks a handler must implement to receive events. Every callback except
 * On15minutes takes one string argument, and the interface does not say what format that string
 * has.
 */
using System;

namespace NoahUnity
{
    public interface NoahHandlerInterface
    {
        void On15minutes();
        void OnCommit(String arg);
        void OnConnect(String arg);
        void OnDelete(String arg);
        void OnGetPoint(String arg);
        void OnGUID(String arg);
        void OnPurchased(string arg);
        void OnUsedPoint(string arg);
        void OnBannerView(String arg);
        void OnReview(String arg);
        void OnRewardView(String arg);
        void OnOffer(String arg);
        void OnShop(String arg);
        void NoahBannerWallViewControllerDidFnish(String arg);
    }
}
