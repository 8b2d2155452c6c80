using System;
using System.Runtime.InteropServices;
using mshtml;

namespace IEWebSiteLogon
{
    /// <summary>
    /// The event being handled, as the page reports it.
    /// </summary>
    public class MyEventArgs : EventArgs
    {
        public IHTMLEventObj Event { get; set; }
    }

    /// <summary>
    /// Hands one HTML event of an element to a .NET handler: attached to the element as the event's
    /// handler object, the page calls its default member (DISPID 0) when the event fires.
    /// </summary>
    [ComVisible(true)]
    public class HtmlEventProxy
    {
        private readonly EventHandler<MyEventArgs> _handler;

        public IHTMLElement HTMLElement { get; private set; }

        /// <summary>
        /// The document the element belongs to, which reports the event.
        /// </summary>
        public IHTMLDocument3 HTMLDocuemnt { get; private set; }

        private HtmlEventProxy(object element, EventHandler<MyEventArgs> handler, IHTMLDocument3 document)
        {
            HTMLElement = element as IHTMLElement;
            HTMLDocuemnt = document;
            _handler = handler;
        }

        public static HtmlEventProxy Create(string eventName, object element, EventHandler handler, IHTMLDocument3 document)
        {
            return CreateWithArgs(eventName, element, (sender, e) => handler(sender, e), document);
        }

        public static HtmlEventProxy CreateWithArgs(string eventName, object element, EventHandler<MyEventArgs> handler, IHTMLDocument3 document)
        {
            HtmlEventProxy proxy = new HtmlEventProxy(element, handler, document);
            ((IHTMLElement2)element).attachEvent(eventName, proxy);
            return proxy;
        }

        [DispId(0)]
        public void Invoke()
        {
            _handler(this, new MyEventArgs { Event = ((IHTMLDocument2)HTMLDocuemnt).parentWindow.@event });
        }
    }
}
