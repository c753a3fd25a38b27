// Stand-in for Google Mobile Ads (interstitials): plain, answers on the next frame. Own code, not Google's.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public readonly List<string> Keywords;

        private AdRequest(List<string> keywords)
        {
            Keywords = keywords;
        }

        public class Builder
        {
            private readonly List<string> mKeywords = new List<string>();

            public Builder AddKeyword(string keyword)
            {
                mKeywords.Add(keyword);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(mKeywords));
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> AdLoaded;
#pragma warning disable 67 // never raised here: the stand-in's ads always load and nothing leaves the app
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;
#pragma warning restore 67

        private bool mLoaded;
        private bool mDestroyed;

        /// <summary>
        /// The ad unit id is ignored in this stub, unlike Google Mobile Ads, which loads ads for
        /// that unit.
        /// </summary>
        public InterstitialAd(string adUnitId)
        {
        }

        /// <summary>
        /// The request and its keywords are ignored: the ad loads on the next frame unless
        /// destroyed first, whereas the real SDK fetches one over the network and may fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Host.NextFrame(() =>
            {
                mLoaded = !mDestroyed;
                Raise(AdLoaded);
            });
        }

        public bool IsLoaded()
        {
            return mLoaded;
        }

        /// <summary>Shows once: prints, then the ad opens and is closed on the next frame.</summary>
        public void Show()
        {
            if (!mLoaded)
            {
                return;
            }
            mLoaded = false;
            Debug.Log("ad: interstitial shown");
            Host.NextFrame(() =>
            {
                Raise(AdOpened);
                Raise(AdClosing);
                Raise(AdClosed);
            });
        }

        /// <summary>Releases the ad: it no longer shows or raises events.</summary>
        public void Destroy()
        {
            mLoaded = false;
            mDestroyed = true;
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null && !mDestroyed)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
