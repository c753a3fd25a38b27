// Stand-in for the Android native plug-in (billing, message, share, and its event dispatcher): plain, answers on the next frame. Own code, not the plug-in's.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
    public readonly string name;
    public readonly object data;

    public CEvent(string name, object data)
    {
        this.name = name;
        this.data = data;
    }
}

public delegate void DataEventHandlerFunction(CEvent e);
public delegate void EventHandlerFunction();

/// <summary>Listeners by event name, either shape; a listener may remove itself while it is called.</summary>
public class EventDispatcherBase
{
    private class Listener
    {
        public string Name;
        public Delegate Handler;
    }

    private readonly List<Listener> mListeners = new List<Listener>();

    public void addEventListener(string eventName, DataEventHandlerFunction handler)
    {
        mListeners.Add(new Listener { Name = eventName, Handler = handler });
    }

    public void addEventListener(string eventName, EventHandlerFunction handler)
    {
        mListeners.Add(new Listener { Name = eventName, Handler = handler });
    }

    public void removeEventListener(string eventName, DataEventHandlerFunction handler)
    {
        Remove(eventName, handler);
    }

    public void removeEventListener(string eventName, EventHandlerFunction handler)
    {
        Remove(eventName, handler);
    }

    private void Remove(string eventName, Delegate handler)
    {
        int i = mListeners.FindIndex(l => l.Name == eventName && l.Handler.Equals(handler));
        if (i >= 0)
        {
            mListeners.RemoveAt(i);
        }
    }

    public void dispatch(string eventName, object data = null)
    {
        foreach (Listener l in mListeners.ToArray())
        {
            if (l.Name != eventName || !mListeners.Contains(l))
            {
                continue;
            }
            DataEventHandlerFunction withData = l.Handler as DataEventHandlerFunction;
            if (withData != null)
            {
                withData(new CEvent(eventName, data));
            }
            else
            {
                ((EventHandlerFunction)l.Handler)();
            }
        }
    }
}

public class EventDispatcher : EventDispatcherBase
{
}

public class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new()
{
    protected static T sInstance;

    public static T instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new T();
            }
            return sInstance;
        }
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; private set; }

    public bool isSuccess
    {
        get { return response == 0; }
    }

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }
}

/// <summary>Billing: setup and details succeed; a purchase is unpaid unless a test set TestPaid.</summary>
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    /// <summary>Only a test sets it: purchases are then paid and the SKU owned.</summary>
    public static bool TestPaid;

    private readonly List<string> mProducts = new List<string>();
    private readonly HashSet<string> mOwned = new HashSet<string>();

    public void addProduct(string SKU)
    {
        if (!mProducts.Contains(SKU))
        {
            mProducts.Add(SKU);
        }
    }

    public void loadStore()
    {
        // Answers success on the next frame without any Google Play connection, whereas the
        // plug-in's setup goes through Google Play billing and can fail.
        Answer("on_billing_setup_finished", new BillingResult(0, "Billing service connected"));
    }

    public void retrieveProducDetails()
    {
        // Only counts the added SKUs and fills in no details, while the plug-in asks Google Play
        // for the details of each product.
        Answer("on_retrieve_produc_finished", new BillingResult(0, mProducts.Count + " products"));
    }

    public void purchase(string SKU)
    {
        GooglePurchaseTemplate item = new GooglePurchaseTemplate { SKU = SKU };
        if (!TestPaid)
        {
            Answer("on_product_purchased", new BillingResult(1, "Purchase not paid", item));
            return;
        }
        Host.NextFrame(() =>
        {
            mOwned.Add(SKU);
            dispatch("on_product_purchased", new BillingResult(0, "Purchase paid", item));
        });
    }

    public void consume(string SKU)
    {
        GooglePurchaseTemplate item = new GooglePurchaseTemplate { SKU = SKU };
        Host.NextFrame(() =>
        {
            // Consumes only from this local owned set, while the plug-in asks Google Play to
            // consume the purchase.
            bool owned = mOwned.Remove(SKU);
            dispatch("on_product_consumed", owned
                ? new BillingResult(0, "Consumed", item)
                : new BillingResult(8, "Item not owned", item));
        });
    }

    private void Answer(string eventName, BillingResult result)
    {
        Host.NextFrame(() => dispatch(eventName, result));
    }

    internal static void HostReset()
    {
        TestPaid = false;
        sInstance = null;
    }
}

public class AndroidMessage
{
    public static AndroidMessage Create(string title, string message)
    {
        // Only logs, while the plug-in shows a native Android dialog.
        Debug.Log("message: " + title + ": " + message);
        return new AndroidMessage();
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, string packageNamePattern = "")
    {
        Share(caption, message, false, packageNamePattern);
    }

    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "")
    {
        Share(caption, message, texture != null, packageNamePattern);
    }

    /// <summary>
    /// Only logs, so no share chooser opens and a texture counts only as present or absent, while
    /// the plug-in starts an Android share intent.
    /// </summary>
    private static void Share(string caption, string message, bool image, string app)
    {
        string where = string.IsNullOrEmpty(app) ? "any app" : "\"" + app + "\"";
        Debug.Log("share to " + where + (image ? " with image" : "") + ": " + caption + ": " + message);
    }
}
