using System;
using System.Linq;
using System.Windows.Forms;
using mshtml;
using IEWebSiteLogon.Properties;
using System.Globalization;
using mshtml;
using SHDocVw;
using System.Security.Cryptography;

namespace IEWebSiteLogon.UI
{
    /// <summary>
    /// Base class for all UI 
    /// </summary>
    public abstract class HtmlUIBase
    {
        /// <summary>
        /// HTML ID used to occupy the html space, this is an attribut of HTML element
        /// </summary>
        public const string HTML_ID_PLACEHOLDER = "Renvinia_PlaceHolder";
        /// <summary>
        /// HTML ID of the real container element, this is an attribut of HTML element
        /// </summary>
        public const string HTML_ID_CONTAINER = "Renvinia_Container";

        /// <summary>
        /// HTML ID of the real iframe element, this is an attribut of HTML element
        /// </summary>
        public const string HTML_ID_FRAME = "Renvinia_Frame";

        protected UIResource uiRes;

        /// <summary>
        /// Get the @InternetExplorer instance from the interface @HtmlUIBase.
        /// </summary>
        public IEAdapter IEAdapter { get; protected set; }
        /// <summary>
        /// Get the HTML ID of the container element of the UI object.
        /// </summary>
        public virtual string HtmlId
        {
            // Every UI object shares one container ID unless a subclass overrides it, and Hide and
            // IsShown both look the element up by this value.
            get
            {
                return HTML_ID_CONTAINER;
            }
        }

        /// <summary>
        /// Get the show state of UI object
        /// </summary>
        public virtual bool IsShown
        {
            get
            {
                // Any COM error while reading the host document counts as "not shown".
                try
                {
                    // The object counts as shown only while the page holds an element with HtmlId.
                    if (this.IEAdapter.Doc3.getElementById(HtmlId) == null)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Inject the @HtmlUIBase UI object into bottom of document.
        /// </summary>
        public virtual void ShowBar()
        {
            InsertHtmlBar();
        }
        /// <summary>
        /// Inject the @HtmlUIBase UI object into document as modal window.
        /// </summary>
        public virtual void ShowDialog()
        {
            InsertHtmlDialog();
        }
        /// <summary>
        /// Remove the @HtmlUIBase UI object from document.
        /// </summary>
        public virtual void Hide()
        {
            RemoveNode(HTML_ID_PLACEHOLDER);
            RemoveNode(HtmlId);
        }

        /// <summary>
        /// Get the <A href="http://msdn.microsoft.com/en-us/library/aa752087.aspx">mshtml.HTMLDocument</A> instance of IFrame attribute 
        /// from the interface @HtmlUIBase . The value is used for rendering ui object in the document.
        /// </summary>
        public virtual HTMLDocument FrameDocument
        {
            get
            {
                HTMLDocument document = null;
                // Invoke waits for the lookup to finish on the IEWLOForm thread, so the result is
                // set before it is returned.
                IEWLOForm.Instance.Invoke(new Action(delegate()
                {
                    IHTMLElement frame = ((DispHTMLDocument)IEAdapter.Document).getElementById(HTML_ID_FRAME);

                    // Returns null when no element has HTML_ID_FRAME or the element is not an
                    // iframe.
                    if (frame != null)
                    {
                        HTMLIFrame realFrame = frame as HTMLIFrame;
                        if (realFrame != null)
                        {
                            document = ((DispHTMLIFrame)realFrame).contentWindow.document as HTMLDocument;
                        }
                    }
                }));

                return document;
            }
        }

        /// <summary>
        /// Determine the platform culture for the resources of the UI object.
        /// </summary>
        static HtmlUIBase()
        {
            // Runs once per AppDomain before the first member of any UI type is used, so
            // Resources.Culture is fixed before any text is built.
            InitCulture();
        }
        /// <summary>
        /// The UI object name
        /// </summary>
        public static string ApplicationName
        {
            get { return "Fingerprint Reader"; }
        }

        /// <summary>
        /// Language script type for current UI object
        /// </summary>
        public static bool IsRTL
        {
            get
            {
                CultureInfo culture = Resources.Culture;
                // Matches only the exact names "ar" and "he". InitCulture usually reduces a
                // specific culture such as "ar-SA" to its parent "ar", so those match.
                return culture.Name.Equals("ar", StringComparison.CurrentCultureIgnoreCase) || culture.Name.Equals("he", StringComparison.CurrentCultureIgnoreCase);
            }
        }



        /// <summary>
        /// Constructor that passing @InternetExplorer instance which is the context of current @HtmlUIBase.
        /// </summary>
        /// <param name="ie"></param>
        protected HtmlUIBase(InternetExplorer ie)
        {
            this.IEAdapter = new IEAdapter(ie);
            uiRes = new UIResource();
        }

        /// <summary>
        /// Inject HTML bar by constructing the node instance of 
        /// <A href="http://msdn.microsoft.com/en-us/library/aa702986.aspx">mshtml.IHTMLElement</A>.
        /// </summary>
        protected void InsertHtmlBar()
        {
            // This placeholder stays in normal flow at the bar's 36px height. It pushes page
            // content down so the out-of-flow bar does not cover it.
            IHTMLElement placeHolder = IEAdapter.Doc2.createElement("div");
            placeHolder.id = HTML_ID_PLACEHOLDER;
            placeHolder.style.height = "36px";

            IHTMLElement containerOuter = IEAdapter.Doc2.createElement("div");
            containerOuter.id = HtmlId;
            containerOuter.style.width = "100%";
            containerOuter.style.height = "36px";
            containerOuter.style.setAttribute("position", "absolute", 1);
            containerOuter.style.display = "block";
            // The container sits just below the Int32 maximum (2147483647) so it stays above page
            // content. The frame content uses 2147483646 and 2147483647.
            containerOuter.style.zIndex = "2147483644";
            containerOuter.style.top = "0px";
            containerOuter.style.left = "0px";

            // Both this div and containerOuter take HtmlId, so a lookup by HtmlId finds whichever
            // the page returns first.
            IHTMLElement container = IEAdapter.Doc2.createElement("div");
            container.id = HtmlId;
            container.style.width = "100%";
            container.style.height = "36px";
            container.style.setAttribute("position", "fixed", 1);
            container.style.display = "block";
            container.style.zIndex = "2147483644";
            container.style.top = "0px";
            container.style.left = "0px";

            IHTMLElement iframe = IEAdapter.Doc2.createElement("iframe");
            iframe.id = HTML_ID_FRAME;
            iframe.style.width = "100%";
            iframe.style.height = "36px";
            iframe.style.zIndex = "2147483645";
            iframe.style.border = "none";
            ((HTMLIFrame)iframe).frameBorder = "no";
            ((HTMLIFrame)iframe).allowTransparency = true;
            iframe.setAttribute("scrolling", "no", 1);
            // about:blank gives an empty document, and OnFrameLoad fills it once onload fires.
            iframe.setAttribute("src", "about:blank", 1);


            // The onload hook is attached before the frame is inserted into the page, so the first
            // load is not missed.
            HtmlEventProxy.Create("onload", iframe, delegate(object sender, EventArgs e)
            {
                IEWLOForm.Instance.Invoke(new Action(delegate()
                {
                    try
                    {
                        IHTMLFrameBase2 frame = iframe as IHTMLFrameBase2;
                        IHTMLDocument2 doc = CrossFrameIE.GetDocumentFromWindow(frame.contentWindow);
                        // Subclasses build their content here. Any exception from it removes the
                        // container so no empty frame is left on the page.
                        OnFrameLoad(doc);
                    }
                    catch (Exception ex)
                    {
                        IEWLOForm.Trace(ex.Message, ProfileManagement.LogFile.LogLevel.LogLevel_Warn);

                        //remove placehold node
                        try
                        {
                            RemoveNode((IHTMLDOMNode)IEAdapter.Doc3.getElementById(HtmlId));
                        }
                        catch
                        {
                        }
                    }
                }));
            }, IEAdapter.Doc3);

            // BeginInvoke queues the insertion without waiting, so this method returns before the
            // bar is in the page.
            IEWLOForm.Instance.BeginInvoke(new Action(delegate()
            {
                try
                {
                    ((IHTMLDOMNode)container).appendChild((IHTMLDOMNode)iframe);
                    ((IHTMLDOMNode)containerOuter).appendChild((IHTMLDOMNode)container);

                    // Both nodes go in as first child, and containerOuter goes in last, so it ends
                    // up before the placeholder.
                    PrePendNode((IHTMLDOMNode)IEAdapter.Doc2.body, (IHTMLDOMNode)placeHolder);
                    PrePendNode((IHTMLDOMNode)IEAdapter.Doc2.body, (IHTMLDOMNode)containerOuter);
                }
                catch (Exception ex)
                {
                    IEWLOForm.Trace(ex.Message, ProfileManagement.LogFile.LogLevel.LogLevel_Warn);

                    //remove placehold node
                    try
                    {
                        // On failure only the placeholder is removed, so the page does not keep an
                        // empty 36px gap.
                        RemoveNode((IHTMLDOMNode)IEAdapter.Doc3.getElementById(HTML_ID_PLACEHOLDER));
                    }
                    catch
                    {
                    }
                }
            }));
        }

        /// <summary>
        /// Inject HTML dialog by constructing the node instance of 
        /// <A href="http://msdn.microsoft.com/en-us/library/aa702986.aspx">mshtml.IHTMLElement</A>.
        /// </summary>
        protected void InsertHtmlDialog()
        {
            // The dialog container is full-viewport and fixed, so it covers the page wherever it
            // is scrolled.
            IHTMLElement container = IEAdapter.Doc2.createElement("div");
            container.id = HtmlId;
            container.style.width = "100%";
            container.style.height = "100%";
            container.style.setAttribute("position", "fixed", 1);
            container.style.display = "block";
            container.style.zIndex = "2147483644";
            container.style.top = "0px";
            container.style.left = "0px";

            IHTMLElement iframe = IEAdapter.Doc2.createElement("iframe");
            iframe.id = HTML_ID_FRAME;
            iframe.style.width = "100%";
            iframe.style.height = "100%";
            iframe.style.left = "0px";
            iframe.style.top = "0px";
            iframe.style.zIndex = "2147483645";
            iframe.style.border = "0";
            iframe.style.backgroundColor = "transparent";
            ((HTMLIFrame)iframe).frameBorder = "0";
            ((HTMLIFrame)iframe).allowTransparency = true;
            iframe.setAttribute("scrolling", "no", 1);
            iframe.setAttribute("src", "about:blank", 1);

            string topDomain = BioAdapter.GetToplevelDomain(IEAdapter.IE.LocationURL);
            // For a top-level domain of live.com the container is absolutely positioned instead of
            // fixed.
            if (topDomain.ToLower().Equals("live.com"))
            {
                container.style.setAttribute("position", "absolute", 1);
            }

            HtmlEventProxy.Create("onload", iframe, delegate(object sender, EventArgs e)
            {
                IEWLOForm.Instance.Invoke(new Action(delegate()
                {
                    try
                    {
                        IHTMLFrameBase2 frame = iframe as IHTMLFrameBase2;
                        IHTMLDocument2 doc = CrossFrameIE.GetDocumentFromWindow(frame.contentWindow);
                        // The transparent body lets the page show through outside the content
                        // drawn by OnFrameLoad.
                        doc.body.style.backgroundColor = "transparent";
                        // The focus is set by a script run in the host page, which moves keyboard
                        // focus into the dialog frame.
                        ExecScript(string.Format("document.getElementById('{0}').focus();", HTML_ID_FRAME));
                        OnFrameLoad(doc);
                    }
                    catch (Exception ex)
                    {
                        IEWLOForm.Trace(ex.Message, ProfileManagement.LogFile.LogLevel.LogLevel_Warn);
                        //remove placehold node
                        try
                        {
                            RemoveNode((IHTMLDOMNode)IEAdapter.Doc3.getElementById(HtmlId));
                        }
                        catch
                        {
                        }
                    }
                }));
            }, IEAdapter.Doc3);


            // Unlike the bar, the dialog is inserted synchronously, so the container is in the
            // page when this method returns.
            IEWLOForm.Instance.Invoke(new Action(delegate()
            {
                try
                {
                    ((IHTMLDOMNode)container).appendChild((IHTMLDOMNode)iframe);
                    // No container is inserted when the body has no child nodes, because
                    // PrePendNode returns false in that case.
                    PrePendNode((IHTMLDOMNode)IEAdapter.Doc2.body, (IHTMLDOMNode)container);
                }
                catch (Exception ex)
                {
                    IEWLOForm.Trace(ex.Message, ProfileManagement.LogFile.LogLevel.LogLevel_Warn);
                }
            }));
        }

        /// <summary>
        /// A hook to being invoked when the frame of HTML has been loaded.
        /// </summary>
        /// <param name="doc2"></param>
        protected virtual void OnFrameLoad(IHTMLDocument2 doc2) { }

        /// <summary>
        /// Helper method to delete the node from its parent HTML element.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        protected bool RemoveNode(IHTMLDOMNode node)
        {
            // Returns false for a null node or a node with no parent, so removing twice is
            // harmless.
            if (node == null)
            {
                return false;
            }

            IHTMLDOMNode parent = node.parentNode;
            if (parent == null)
            {
                return false;
            }
            parent.removeChild(node);

            return true;
        }
        /// <summary>
        /// Helper method to Delete the child node with specific ID of HTML element.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected bool RemoveNode(string id)
        {
            IHTMLElement element = IEAdapter.Doc3.getElementById(id);
            if (element == null)
            {
                return false;
            }
            // The element is hidden before it is detached. If it cannot be cast to a DOM node, it
            // stays in the page but hidden.
            element.style.display = "none";

            IHTMLDOMNode node = element as IHTMLDOMNode;
            if (node == null)
            {
                return false;
            }

            return RemoveNode(node);
        }

        /// <summary>
        /// Helper method to insert child node before the specific node of HTML element.
        /// <A href="http://msdn.microsoft.com/en-us/library/aa752337.aspx">mshtml.IHTMLDOMNode</A>
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        protected bool PrePendNode(IHTMLDOMNode parent, IHTMLDOMNode node)
        {
            if (parent == null || node == null)
            {
                return false;
            }
            // With no first child there is no reference node, so nothing is inserted and false is
            // returned.
            if (parent.firstChild == null)
            {
                return false;
            }
            // The node is always inserted as the first child of the parent.
            parent.insertBefore(node, parent.firstChild);
            return true;
        }

        private static void InitCulture()
        {
            InitCulture(string.Empty);
        }

        private static void InitCulture(string strCultureName)
        {
            string strSelectedCultureName = strCultureName;
            if (string.IsNullOrEmpty(strSelectedCultureName))
            {
                // A specific culture is reduced to its neutral parent, for example "fr-FR" becomes
                // "fr".
                string strCuleture = CultureInfo.CurrentUICulture.IsNeutralCulture ? CultureInfo.CurrentUICulture.Name : CultureInfo.CurrentUICulture.Parent.Name;
                // Galician, Basque and Catalan use the Spanish resources, so "ca-ES" becomes "ca"
                // and then "es".
                if ((((strCuleture.ToLower() == "gl") || (strCuleture.ToLower() == "gl-ES")) || ((strCuleture.ToLower() == "eu") || (strCuleture.ToLower() == "eu-ES"))) || ((strCuleture.ToLower() == "ca") || (strCuleture.ToLower() == "ca-ES")))
                {
                    strSelectedCultureName = "es";
                }
                else if (strCuleture.ToLower() == "pt")
                {
                    // Portuguese keeps the full specific name, for example "pt-BR", so regional
                    // resources can apply.
                    strSelectedCultureName = CultureInfo.CurrentUICulture.Name;
                }
                else
                {
                    strSelectedCultureName = strCuleture;
                }
            }
            // This is set once, from the static constructor, and every Resources string follows
            // it.
            Resources.Culture = new CultureInfo(strSelectedCultureName);
        }

        /// <summary>
        /// This provides a way to run some js on client pages.
        /// </summary>
        /// <param name="script">The script to execute</param>
        protected void ExecScript(string script)
        {
            // The script is appended to the first head element of the host page, so it runs in the
            // page's context and not inside the frame.
            HTMLHeadElement head = IEAdapter.Doc3.getElementsByTagName("head").Cast<HTMLHeadElement>().First();
            if (head == null)
                return;
            var scriptTag = (IHTMLScriptElement)IEAdapter.Doc2.createElement("script");
            scriptTag.type = "text/javascript";
            scriptTag.text = script;
            head.appendChild((IHTMLDOMNode)scriptTag);
        }
    }
}
