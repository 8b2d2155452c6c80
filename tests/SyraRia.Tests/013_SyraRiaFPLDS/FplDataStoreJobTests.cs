using System;
using System.Collections.Generic;
using NUnit.Framework;
using SyraRia.FPLDS;

namespace SyraRia.Tests.FPLDS
{
    [TestFixture]
    public class FplDataStoreJobTests
    {
        [Test]
        public void GuidsAndLockedItemsReadBackFromFile()
        {
            CFPLDataStore ds = CFPLDataStore.GetInstance();
            string name = "gina@jobs", guid = Guid.NewGuid().ToString(), path = @"C:\locked\" + guid;
            FPLUser user = null;
            Assert.AreEqual(1, ds.GetUser(name, ref user));
            Assert.AreEqual(1, ds.ImportUserGuid(name, new List<string> { guid }));
            ds.GetUser(name, ref user);
            user.AddItem(path);
            Assert.AreEqual(1, ds.Commit());

            FPLUsersCollection all;
            ds.GetAllUsersInfo(out all);
            FPLUser stored = all.lstobjUser.Find(u => u.strUserName == name);
            CollectionAssert.Contains(stored.strListUserGuid, guid);
            Assert.IsTrue(stored.objLockedItems.Exists(i => i.strItemPath == path));
        }

        [Test]
        public void EmptyUserNameRefused()
        {
            FPLUser user = null;
            Assert.AreEqual(-1, CFPLDataStore.GetInstance().GetUser("", ref user));
            Assert.IsNull(user);
        }
    }
}
