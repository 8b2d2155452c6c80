/*
 * Holds the form, CID and OTP input fields found on an OTP page so they can be filled later.
 */
using mshtml;

namespace IEWebSiteLogon
{
   public  class OTPPageElements
    {
        public IHTMLFormElement FormElement { get; set; }
        public IHTMLInputElement CIDElement { get; set; }
        public IHTMLInputElement OTP1Element { get; set; }
        public IHTMLInputElement OTP2Element { get; set; }
    }
}
