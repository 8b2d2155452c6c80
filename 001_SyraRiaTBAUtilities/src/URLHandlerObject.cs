/*
 * Passes the argument that follows the first case-insensitive "purchase" in args to the static
 * ShowPurchasePanel callback, when one is assigned.
 */
using System;

namespace SyraRia.TBAUtilities
{
    public class URLHandlerObject:MarshalByRefObject
    {
        public delegate void ShowPurchasePanelDelegate(string productname);
        public static ShowPurchasePanelDelegate ShowPurchasePanel = null;
    public  URLHandlerObject()
    {
    }


    public void CallServer(string[] args)
    {
        bool isPurchaseRequested = false;
        string productName = "";
        // The loop stops one short of the end so args[i + 1] always exists; a trailing "purchase"
        // with nothing after it is ignored.
        for (int i = 0; i < (args.Length - 1); i++)
        {
            if (args[i].ToLower() == "purchase")
            {
                isPurchaseRequested = true;
                productName = args[i + 1];
                break;
            }
        }
        if (isPurchaseRequested)
        {
            if (ShowPurchasePanel != null)
                ShowPurchasePanel(productName);
        }
    }
    }
}
