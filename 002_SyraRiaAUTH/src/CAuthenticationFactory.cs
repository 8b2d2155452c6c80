/*
 * COM-visible factory that hands out the authentication module and turns any failure to obtain it
 * into a null result.
 */
using System;
using System.Runtime.InteropServices;

namespace SyraRia.AUTH
{
    [ComVisible(true)]
    [Guid("6E29E12F-B5AC-446d-AB96-AD32BA895FA0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CAuthenticationFactory : IAUTHFactory
    {
        #region IFactory Implementation
        public IAuthenticationModule GetInstance()
        {
            
            IAuthenticationModule authObject = null;
            try
            {
                // Any exception here is swallowed, so callers must test the result for null.
                authObject = CAuthenticationModule.GetInstance();
            }
            catch (Exception)
            {
                authObject = null;
            }
            return (authObject);
        }
        #endregion
    }
}
