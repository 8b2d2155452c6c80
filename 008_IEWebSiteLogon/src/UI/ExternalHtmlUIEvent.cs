/*
 * Defines the event-argument types raised by the HTML-based UI shown inside Internet Explorer. The
 * base type wraps the browser in an IEAdapter, and each derived type adds one payload: login
 * credentials, a chosen option's index and value, or a chosen finger.
 */
using System;
using SHDocVw;
using BioLayerAdapter;

namespace IEWebSiteLogon.UI
{
    public class HtmlUIEventArgs : EventArgs
    {
        public IEAdapter IEAdapter
        {
            get;
            set;
        }

        /// <summary>
        /// Each event-args object builds its own new IEAdapter around the given browser.
        /// </summary>
        public HtmlUIEventArgs(InternetExplorer ie)
        {
            this.IEAdapter = new IEAdapter(ie);
        }
    }

    public class HtmlButtonLoginEventArgs : HtmlUIEventArgs
    {
        public string Name
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// The name and password are stored exactly as passed, with no checks.
        /// </summary>
        public HtmlButtonLoginEventArgs(InternetExplorer ie, string name, string password)
            : base(ie)
        {
            Name = name;
            Password = password;
        }
    }

    public class HtmlSelectEventArgs : HtmlUIEventArgs
    {
        public string Value
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor takes index before value, which is the reverse of the order the
        /// properties are declared in.
        /// </summary>
        public HtmlSelectEventArgs(InternetExplorer ie, int index, string value)
            : base(ie)
        {
            Value = value;
            Index = index;
        }
    }

    public class SelectFingerEventArgs : HtmlUIEventArgs
    {
        public FingerType SelectedFinger
        {
            get; set;
        }

        public SelectFingerEventArgs(InternetExplorer ie, FingerType selectedFinger)
            : base(ie)
        {
            SelectedFinger = selectedFinger;
        }
    }
}
