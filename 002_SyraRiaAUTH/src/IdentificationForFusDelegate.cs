/*
 * Declares a callback passing an authentication code plus user name, domain and password as byte
 * arrays, hidden from COM.
 */
namespace SyraRia.AUTH
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void IdentificationForFusDelegate(System.Int32 intAuthenticationCode, byte[] byUserName, byte[] byDomain, byte[] byPassword);
};
