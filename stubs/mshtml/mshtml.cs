// Stand-in for the browser's HTML document interop (mshtml), a host program outside this tree: the
// document, form, input, element, style, frame, DOM-node and event interfaces with the members the
// code calls. Nothing is rendered and no script runs: a document holds the element tree parsed from
// the page its caller gives it, and what is done to it can be read back (values and attributes set,
// Clicks, Submits, elements added). A handler object attached to an element (attachEvent) is called
// through its DISPID 0 member; a click bubbles up and submits the form of a submit button; a frame put
// into the page gets an empty document, and its onload fires.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace mshtml
{
    public interface IHTMLDocument { }

    public interface IHTMLDocument2
    {
        string url { get; }
        IHTMLElement body { get; }
        IHTMLElementCollection forms { get; }
        IHTMLFramesCollection2 frames { get; }
        IHTMLWindow2 parentWindow { get; }
        IHTMLElement createElement(string eTag);
    }

    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
        IHTMLElement getElementById(string v);
        IHTMLElementCollection getElementsByName(string v);
        IHTMLElementCollection getElementsByTagName(string v);
    }

    public interface DispHTMLDocument
    {
        IHTMLElement getElementById(string v);
    }

    public interface HTMLDocument : DispHTMLDocument { }

    public interface IHTMLElement
    {
        string id { get; set; }
        string tagName { get; }
        IHTMLStyle style { get; }
        string innerText { get; set; }
        string innerHTML { set; }
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags);
        object getAttribute(string strAttributeName, int lFlags);
        void click();
    }

    public interface IHTMLElement2
    {
        IHTMLElementCollection getElementsByTagName(string v);
        void focus();
        bool attachEvent(string @event, object pdisp);
    }

    public interface IHTMLDOMNode
    {
        IHTMLDOMNode parentNode { get; }
        IHTMLDOMNode firstChild { get; }
        IHTMLDOMNode appendChild(IHTMLDOMNode newChild);
        IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild);
        IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
    }

    public interface IHTMLInputElement
    {
        string type { get; }
        string value { get; set; }
        bool readOnly { get; }
    }

    public interface IHTMLButtonElement { string type { get; } }

    public interface IHTMLSelectElement
    {
        string value { get; }
        int selectedIndex { get; }
    }

    public interface IHTMLFormElement
    {
        string name { get; }
        object elements { get; }
        void submit();
    }

    public interface IHTMLScriptElement
    {
        string type { set; }
        string text { set; }
    }

    public interface IHTMLFrameBase2 { IHTMLWindow2 contentWindow { get; } }

    public interface DispHTMLIFrame { IHTMLWindow2 contentWindow { get; } }

    public interface HTMLIFrame
    {
        string frameBorder { set; }
        bool allowTransparency { set; }
    }

    public interface HTMLHeadElement : IHTMLDOMNode { }

    /// <summary>The style properties set, as given.</summary>
    public class IHTMLStyle
    {
        public object width, height, top, left, zIndex, display, position, border, backgroundColor, margin, padding;

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags)
        {
            GetType().GetField(strAttributeName).SetValue(this, AttributeValue);
        }
    }

    /// <summary>The event being handled; no key is pressed without a user.</summary>
    public class IHTMLEventObj
    {
        public int keyCode { get; internal set; }
    }

    public class IHTMLWindow2
    {
        public IHTMLDocument2 document { get; internal set; }
        public IHTMLEventObj @event { get; internal set; }
    }

    public class IHTMLFramesCollection2 : List<IHTMLWindow2>
    {
        public int length { get { return Count; } }

        /// <summary>
        /// Only a number index is handled in this stub; mshtml's item also takes a frame's name.
        /// </summary>
        public object item(ref object pvarIndex) { return this[(int)pvarIndex]; }
    }

    public class IHTMLElementCollection : List<HTMLElementClass>
    {
        public IHTMLElementCollection(IEnumerable<HTMLElementClass> elements) : base(elements) { }

        /// <summary>The element at the index, or null.</summary>
        public object item(object name, object index)
        {
            // The name argument is ignored and index is taken as the position; in mshtml, a string
            // name makes item look the element up by name or id.
            int i = (int)index;
            return i >= 0 && i < Count ? this[i] : null;
        }
    }

    public class HTMLDocumentClass : HTMLDocument, IHTMLDocument, IHTMLDocument2, IHTMLDocument3
    {
        internal readonly HTMLElementClass Root, Head, Body;

        public HTMLDocumentClass(string url, string html)
        {
            this.url = url;
            parentWindow = new IHTMLWindow2 { document = this };
            Root = new HTMLElementClass(this, "HTML");
            Root.appendChild(Head = new HTMLElementClass(this, "HEAD"));
            Root.appendChild(Body = new HTMLElementClass(this, "BODY"));
            Body.Parse(html);
        }

        public string url { get; private set; }
        public IHTMLWindow2 parentWindow { get; private set; }
        public IHTMLElement body { get { return Body; } }
        public IHTMLElement documentElement { get { return Root; } }
        public IHTMLElementCollection forms { get { return Root.getElementsByTagName("FORM"); } }

        public IHTMLFramesCollection2 frames
        {
            get
            {
                IHTMLFramesCollection2 frames = new IHTMLFramesCollection2();
                frames.AddRange(Root.getElementsByTagName("IFRAME").Select(e => e.contentWindow));
                return frames;
            }
        }

        public IHTMLElement createElement(string eTag) { return new HTMLElementClass(this, eTag.ToUpperInvariant()); }
        public IHTMLElement getElementById(string v) { return Root.Descendants().FirstOrDefault(e => e.id == v); }
        public IHTMLElementCollection getElementsByName(string v) { return new IHTMLElementCollection(Root.Descendants().Where(e => e.name == v)); }
        public IHTMLElementCollection getElementsByTagName(string v) { return Root.getElementsByTagName(v); }
    }

    /// <summary>An element of any kind, or a text node (tagName "#text").</summary>
    public class HTMLElementClass : IHTMLElement, IHTMLElement2, IHTMLDOMNode, IHTMLInputElement, IHTMLButtonElement,
        IHTMLSelectElement, IHTMLFormElement, IHTMLScriptElement, IHTMLFrameBase2, DispHTMLIFrame, HTMLIFrame, HTMLHeadElement
    {
        private static readonly Regex s_tokens = new Regex(@"<!--.*?-->|<!.*?>|<(/?)([A-Za-z][\w-]*)((?:[^>""']|""[^""]*""|'[^']*')*)>|[^<]+", RegexOptions.Singleline);
        private static readonly Regex s_attributes = new Regex(@"([\w:-]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s""'>]+)))?");
        private static readonly string[] s_void = { "INPUT", "IMG", "BR", "HR", "META", "LINK" };
        private readonly HTMLDocumentClass _owner;
        private readonly string _text;
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();
        private readonly Dictionary<string, List<object>> _handlers = new Dictionary<string, List<object>>();
        private readonly List<HTMLElementClass> _children = new List<HTMLElementClass>();
        private HTMLElementClass _parent;

        internal HTMLElementClass(HTMLDocumentClass owner, string tag, string text = null)
        {
            _owner = owner;
            tagName = tag;
            _text = text;
            style = new IHTMLStyle();
        }

        /// <summary>How often the element was clicked, and (a form) submitted.</summary>
        public int Clicks { get; private set; }
        public int Submits { get; private set; }

        public string tagName { get; private set; }
        public IHTMLStyle style { get; private set; }
        public IHTMLWindow2 contentWindow { get; private set; }
        public int selectedIndex { get; set; }
        public string id { get { return Attribute("id"); } set { setAttribute("id", value, 1); } }
        public string name { get { return Attribute("name"); } }
        public bool readOnly { get { return Attribute("readonly") != null; } }
        public string type { get { return Attribute("type") ?? (tagName == "BUTTON" ? "submit" : "text"); } set { setAttribute("type", value, 1); } }
        /// <summary>
        /// Script text is only kept as a text node and never runs, even once the element is in the
        /// page, where mshtml would run it.
        /// </summary>
        public string text { set { innerText = value; } }
        public string frameBorder { set { setAttribute("frameborder", value, 1); } }
        public bool allowTransparency { set { setAttribute("allowtransparency", value, 1); } }

        public string value
        {
            get { return tagName == "SELECT" ? getElementsByTagName("OPTION")[selectedIndex].Attribute("value") : Attribute("value") ?? ""; }
            set { setAttribute("value", value, 1); }
        }

        public object elements
        {
            get { return new IHTMLElementCollection(Descendants().Where(e => e.tagName == "INPUT" || e.tagName == "BUTTON" || e.tagName == "SELECT")); }
        }

        public string innerText
        {
            get { return _text ?? string.Concat(_children.Select(c => c.innerText)); }
            set { _children.Clear(); appendChild(new HTMLElementClass(_owner, "#text", value)); }
        }

        public string innerHTML { set { _children.Clear(); Parse(value); } }

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags)
        {
            _attributes[strAttributeName.ToLowerInvariant()] = Convert.ToString(AttributeValue);
        }

        public object getAttribute(string strAttributeName, int lFlags) { return Attribute(strAttributeName); }

        private string Attribute(string name)
        {
            string value;
            return _attributes.TryGetValue(name.ToLowerInvariant(), out value) ? value : null;
        }

        public void click()
        {
            Clicks++;
            Fire("onclick");
            HTMLElementClass form = Ancestors().FirstOrDefault(a => a.tagName == "FORM");
            if (form != null && (tagName == "BUTTON" || tagName == "INPUT") && (type == "submit" || type == "image"))
                form.submit();
        }

        /// <summary>
        /// Submitting only counts here; in mshtml, submit sends the form's fields to its action URL
        /// and the page navigates.
        /// </summary>
        public void submit() { Submits++; }

        /// <summary>
        /// Focusing does nothing in this stub, whereas mshtml moves the input focus to the element.
        /// </summary>
        public void focus() { }

        public bool attachEvent(string @event, object pdisp)
        {
            List<object> handlers;
            if (!_handlers.TryGetValue(@event, out handlers))
                _handlers[@event] = handlers = new List<object>();
            handlers.Add(pdisp);
            return true;
        }

        /// <summary>Raises the event on this element and those around it.</summary>
        internal void Fire(string eventName)
        {
            _owner.parentWindow.@event = new IHTMLEventObj();
            // Every event here passes up through all ancestors, onload included; in mshtml, a
            // frame's load event does not bubble to the elements around it.
            foreach (HTMLElementClass element in new[] { this }.Concat(Ancestors()))
            {
                List<object> handlers;
                if (element._handlers.TryGetValue(eventName, out handlers))
                    foreach (object handler in handlers.ToArray())
                        handler.GetType().GetMethods().First(m => m.GetCustomAttributes(typeof(DispIdAttribute), false)
                            .Any(d => ((DispIdAttribute)d).Value == 0)).Invoke(handler, null);
            }
        }

        public IHTMLDOMNode parentNode { get { return _parent; } }
        public IHTMLDOMNode firstChild { get { return _children.FirstOrDefault(); } }
        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild) { return insertBefore(newChild, null); }

        public IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild)
        {
            HTMLElementClass child = (HTMLElementClass)newChild;
            if (child._parent != null)
                child._parent._children.Remove(child);
            int at = _children.IndexOf(refChild as HTMLElementClass);
            _children.Insert(at < 0 ? _children.Count : at, child);
            child._parent = this;
            child.LoadFrames();
            return child;
        }

        public IHTMLDOMNode removeChild(IHTMLDOMNode oldChild)
        {
            HTMLElementClass child = (HTMLElementClass)oldChild;
            _children.Remove(child);
            child._parent = null;
            return child;
        }

        /// <summary>Once in the page, each frame gets an empty document and its onload fires.</summary>
        private void LoadFrames()
        {
            if (!Ancestors().Contains(_owner.Root))
                return;
            foreach (HTMLElementClass frame in new[] { this }.Concat(Descendants()).Where(e => e.tagName == "IFRAME" && e.contentWindow == null).ToList())
            {
                // The frame's src is ignored and the frame gets an empty document at once, with
                // onload fired inside the insertion call; mshtml loads the src and fires onload
                // later, after the call has returned.
                frame.contentWindow = new HTMLDocumentClass("about:blank", "").parentWindow;
                frame.Fire("onload");
            }
        }

        internal IEnumerable<HTMLElementClass> Descendants()
        {
            return _children.ToArray().SelectMany(c => new[] { c }.Concat(c.Descendants()));
        }

        private IEnumerable<HTMLElementClass> Ancestors()
        {
            for (HTMLElementClass a = _parent; a != null; a = a._parent)
                yield return a;
        }

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            return new IHTMLElementCollection(Descendants().Where(e => e.tagName == v.ToUpperInvariant()));
        }

        /// <summary>Adds the elements and text of the HTML; its html, head and body are the document's own.</summary>
        internal void Parse(string html)
        {
            Stack<HTMLElementClass> open = new Stack<HTMLElementClass>();
            open.Push(this);
            foreach (Match m in s_tokens.Matches(html))
            {
                string tag = m.Groups[2].Value.ToUpperInvariant();
                if (tag == "")
                {
                    if (m.Value[0] != '<')
                        open.Peek().appendChild(new HTMLElementClass(_owner, "#text", WebUtility.HtmlDecode(m.Value)));
                }
                else if (m.Groups[1].Value == "/")
                {
                    if (open.Any(e => e.tagName == tag))
                        while (open.Count > 1 && open.Pop().tagName != tag) { }
                }
                else
                {
                    HTMLElementClass element = tag == "HTML" ? _owner.Root : tag == "HEAD" ? _owner.Head : tag == "BODY" ? _owner.Body : new HTMLElementClass(_owner, tag);
                    foreach (Match a in s_attributes.Matches(m.Groups[3].Value))
                        element.setAttribute(a.Groups[1].Value, WebUtility.HtmlDecode(a.Groups[2].Value + a.Groups[3].Value + a.Groups[4].Value), 1);
                    if (element._parent == null && element != _owner.Root)
                        open.Peek().appendChild(element);
                    if (!s_void.Contains(tag) && !m.Groups[3].Value.EndsWith("/"))
                        open.Push(element);
                }
            }
        }
    }
}
