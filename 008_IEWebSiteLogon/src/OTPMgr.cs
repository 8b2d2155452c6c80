using mshtml;
using SHDocVw;

namespace IEWebSiteLogon
{
    /// <summary>
    /// Finds the one-time-password fields of a page and fills them in. They are the inputs of one form
    /// named as OTPPageElements names them: "otp1", "otp2" where the page takes two codes, and "cid"
    /// for the credential ID.
    /// </summary>
    public class OTPMgr
    {
        public bool GetOTPElements(InternetExplorer ie, ref OTPPageElements elements)
        {
            foreach (IHTMLFormElement form in (ie.Document as IHTMLDocument2).forms)
            {
                IHTMLInputElement otp1 = PageRW.GetElementByName(form, "otp1");
                if (otp1 != null)
                {
                    elements.FormElement = form;
                    elements.OTP1Element = otp1;
                    elements.OTP2Element = PageRW.GetElementByName(form, "otp2");
                    elements.CIDElement = PageRW.GetElementByName(form, "cid");
                    return true;
                }
            }
            return false;
        }

        public void ProcessOTPPage(OTPPageElements elements, string otp1, string otp2)
        {
            elements.OTP1Element.value = otp1;
            if (elements.OTP2Element != null)
            {
                elements.OTP2Element.value = otp2;
            }
            PageRW.SubmitForm(elements.FormElement);
        }
    }
}
