/*
 * Locates the username field, password field, submit control and form on a page loaded in the
 * browser, and submits forms. ParseHTML first tries the configured per-site field rules, going
 * through the shared ConfigMgr. If they fail, it falls back to a heuristic scan of each form.
 * Failing that, it recurses into each frame's document. The other public helpers look up inputs
 * and forms by name, test whether any form looks like a simple login form, and submit a form
 * through its own submit control where one exists. All state lives in the single static ConfigMgr,
 * so its configuration is loaded once for the whole process.
 */
using System;
using System.Linq;
using mshtml;

namespace IEWebSiteLogon
{
    public static class PageRW
    {
        /// <summary>
        /// Shared by every call, so the whitelist file is read only on the first SW_ParseHTML call.
        /// </summary>
        private static ConfigMgr _configMgr = new ConfigMgr();

        /// <summary>
        /// Returns true on the first document or frame where fields are found, in the order
        /// configured rules, forms in document order, then frames depth first. Any exception
        /// outside the per-frame handler returns false. On the configured-rules path, form is left
        /// as passed in and only the three elements are set.
        /// </summary>
        public static bool ParseHTML(TransactionType transType, IHTMLDocument2 doc2, ref IHTMLInputElement username, ref IHTMLInputElement password, ref IHTMLFormElement form, ref IHTMLElement submitButton)
        {
            try
            {
                if (SW_ParseHTML(doc2, ref username, ref password, ref submitButton))
                {
                    return true;
                }

                // Parse forms
                foreach (IHTMLFormElement tempForm in doc2.forms)
                {
                    // For logon pages, a form is rejected as soon as a second editable text or
                    // email field appears once a username is already chosen.
                    bool bCheckTextFeild = (transType == TransactionType.TransactionType_Logon);
                    // Cleared before each form because ExtractForm treats an already set password
                    // as a second password field and would reject the form at once.
                    username = null;
                    password = null;
                    submitButton = null;
                    if (ExtractForm(tempForm, bCheckTextFeild, ref username, ref password, ref submitButton))
                    {
                        form = tempForm;
                        return true;
                    }
                }

                // if can not match in main doc, process frames
                IHTMLFramesCollection2 frms = doc2.frames;

                for (int i = 0; i < frms.length; i++)
                {
                    // An exception from one frame, such as reading its document, skips only that
                    // frame.
                    try
                    {
                        object idx = i;
                        IHTMLWindow2 fr = frms.item(ref idx) as IHTMLWindow2;
                        var childDoc = fr.document;

                        if (ParseHTML(transType, childDoc, ref username, ref password, ref form, ref submitButton))
                        {
                            return true;
                        }
                    }
                    catch { }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Scans the form's inputs in order and rejects the form on a second password field. With
        /// checkOnlyText it also rejects on a second editable text or email field. Example with
        /// inputs [text A, text B, password]: checking text rejects at B, while not checking gives
        /// username B, the last editable text field before the password. Needs both fields for
        /// success; the submit control may stay null.
        /// </summary>
        private static bool ExtractForm(IHTMLFormElement form, bool checkOnlyText, ref IHTMLInputElement username, ref IHTMLInputElement password, ref IHTMLElement submitButton)
        {
            IHTMLElement2 formElement2 = form as IHTMLElement2;

            foreach (IHTMLInputElement formElement in formElement2.getElementsByTagName("INPUT"))
            {
                string formType = formElement.type.ToLower();

                if (formType == "password")
                {
                    if (password != null)
                    {
                        return false;
                    }
                    password = formElement;
                }
                else if (formType == "text" || formType == "email")
                {
                    if (!formElement.readOnly)
                    {
                        if (checkOnlyText && username != null)
                        {
                            return false;
                        }
                        // A text field after the password is never taken as the username.
                        if (password == null)
                        {
                            username = formElement;
                        }
                    }
                }
                else if (formType == "submit" || formType == "image")
                {
                    // The last submit or image input wins, and a submit BUTTON found below
                    // overrides it.
                    submitButton = formElement as IHTMLElement;
                }
            }

            foreach (IHTMLButtonElement formButtonElement in formElement2.getElementsByTagName("BUTTON"))
            {
                string formType = formButtonElement.type.ToLower();
                if (formType == "submit")
                {
                    submitButton = formButtonElement as IHTMLElement;
                }
            }

            if (password != null && username != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the configured rules for the page URL; all three elements must resolve. Otherwise
        /// every out value is cleared so no partial match reaches the caller.
        /// </summary>
        private static bool SW_ParseHTML(IHTMLDocument2 doc2, ref IHTMLInputElement username, 
                                        ref IHTMLInputElement password, ref IHTMLElement submitButton)
        {
            try
            {
                if (doc2 == null)
                {
                    return false;
                }

                if (_configMgr.LoadConfigWhiteList() == false)
                {
                    return false;
                }

                IEWebSiteLogon.WebsiteObject website = _configMgr.GetWebsiteObjectByURL(doc2.url);
                if (website == null)
                {
                    return false;
                }

                username = SW_GetElement(doc2, website.Username) as IHTMLInputElement;
                password = SW_GetElement(doc2, website.Password) as IHTMLInputElement;
                submitButton = SW_GetElement(doc2, website.Submit);

                if (username != null && password != null && submitButton != null)
                {
                    return true;
                }

                username = null;
                password = null;
                submitButton = null;
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// The lookup kind is matched case-sensitively against "ID", "Name" and "Tag"; any other
        /// kind, or a non-HTML document, yields null.
        /// </summary>
        private static IHTMLElement SW_GetElement(IHTMLDocument2 doc2, IEWebSiteLogon.FieldObject fieldObj)
        {
            IHTMLDocument3 doc3 = doc2 as IHTMLDocument3;
            if (doc3 == null)
            {
                return null;
            }

            IHTMLElement element = null;
            switch (fieldObj.Type)
            {
                case "ID":
                    {
                        element = doc3.getElementById(fieldObj.Content.Value);
                        break;
                    }
                case "Name":
                    {
                        IHTMLElementCollection elements = doc3.getElementsByName(fieldObj.Content.Value);
                        if (elements != null)
                        {
                            // Index selects which of the same-named or same-tag elements to use;
                            // the ID lookup ignores it.
                            element = elements.item(Type.Missing, fieldObj.Content.Index) as IHTMLElement;
                        }
                        break;
                    }
                case "Tag":
                    {
                        IHTMLElementCollection elements = doc3.getElementsByTagName(fieldObj.Content.Value);
                        if (elements != null)
                        {
                            element = elements.item(Type.Missing, fieldObj.Content.Index) as IHTMLElement;
                        }
                        break;
                    }
            }

            return element;
        }

        /// <summary>
        /// Returns the first INPUT among the form's elements whose name attribute equals
        /// elementName exactly, or null.
        /// </summary>
        public static IHTMLInputElement GetElementByName(IHTMLFormElement formElement, string elementName)
        {
            foreach (IHTMLElement item in (IHTMLElementCollection)formElement.elements)
            {
                string attributeValue = item.getAttribute("name", 0) as string;

                if (item.tagName.ToUpper() == "INPUT" && elementName == attributeValue)
                {
                    return item as IHTMLInputElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first form whose name equals formName, or null.
        /// </summary>
        public static IHTMLFormElement GetFormByName(IHTMLDocument2 document, string formName)
        {
            foreach (IHTMLElement item in document.forms)
            {
                IHTMLFormElement formElement = item as IHTMLFormElement;
                if (formElement != null && formElement.name == formName)
                {
                    return formElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts are per form: true only if some form has exactly one password input and exactly
        /// one type "text" input, so email inputs are not counted here.
        /// </summary>
        public static bool IsPasswordExists(IHTMLDocument2 document)
        {
            foreach (IHTMLElement2 item in document.forms)
            {
                int iCountOfPassword = 0;
                int iCountOfText = 0;

                foreach (IHTMLInputElement item2 in item.getElementsByTagName("INPUT"))
                {
                    if (item2.type.ToLower() == "password")
                    {
                        iCountOfPassword++;
                    }
                    else if (item2.type.ToLower() == "text")
                    {
                        iCountOfText++;
                    }
                }

                if ((iCountOfPassword == 1) && (iCountOfText == 1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clicks the first submit or image INPUT, or submit BUTTON, in element order. If none is
        /// found, the form's own submit is called. Returns false only for a null form.
        /// </summary>
        public static bool SubmitForm(IHTMLFormElement formElement)
        {
            if (formElement == null)
            {
                return false;
            }
            foreach (IHTMLElement item in (IHTMLElementCollection)formElement.elements)
            {
                string attributeValue = item.getAttribute("type", 0) as string;
                // tagName and the type attribute are compared as-is, case-sensitively, against
                // uppercase tag names and lowercase type values.
                if (item.tagName == "INPUT")
                {
                    if ((attributeValue != "submit") && (attributeValue != "image"))
                    {
                        continue;
                    }
                    item.click();
                    return true;
                }
                if ((item.tagName == "BUTTON") && (attributeValue == "submit"))
                {
                    item.click();
                    return true;
                }
            }
            formElement.submit();
            return true;
        }
    }
}
