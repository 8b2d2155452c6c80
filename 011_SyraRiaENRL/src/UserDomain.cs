/*
 * Plain value pair holding a user name and its domain name.
 */
using System;

namespace SyraRia.ENRL
{
    public struct UserDomain
    {
        public String UserName;
        public String DomainName;
    }
}
