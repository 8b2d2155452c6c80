/*
 * Drives file unlocking through the program's own classes. SetUp gives each test an empty folder
 * and makes Owner the only GUID under GUID_FV. Lock builds a locked item from a new file, and
 * RunUnlockWorker runs CLockingManager's private worker by reflection after filling the private
 * fields StartUnlockingItem would set. Other tests feed the command parser and the private Main
 * directly. BioLayer.FV and KeyStore are static, so TearDown clears them along with the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BioLayerAdapter;
using NUnit.Framework;
using SyraRia.FPL;
using SyraRia.FPLGUIController;

namespace SyraRia.Tests.FPL
{
    /// <summary>File unlock, as the program runs it, and the program's commands.</summary>
    [TestFixture]
    public class FPLTests
    {
        /// <summary>
        /// Owner is put under GUID_FV in SetUp; items locked for Other belong to no GUID of the
        /// current user.
        /// </summary>
        private const string Owner = "0f8fad5b-d9cb-469f-a165-70867728950e", Other = "7c9e6679-7425-40de-944b-e07fc1f90ae7";
        private string m_strDir;

        [SetUp]
        public void SetUp()
        {
            // A new GUID-named folder for each test keeps one test's locked items away from
            // another's.
            m_strDir = Path.Combine(Path.GetTempPath(), "fpltests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(m_strDir);
            BioLayer.FV[FVType.GUID_FV] = new List<string> { Owner };
        }

        [TearDown]
        public void TearDown()
        {
            BioLayer.FV.Clear();
            BioLayer.KeyStore.Clear();
            Directory.Delete(m_strDir, true);
        }

        /// <summary>Locks a new file for the user as the locker outside this program does; the original goes.</summary>
        private string Lock(string strName, string strContent, string strUserGuid)
        {
            string strFile = Path.Combine(m_strDir, strName);
            File.WriteAllText(strFile, strContent);
            // A fixed write time lets the unlock test check that the restored file's time comes
            // from the stored metadata, not from the moment of unlocking.
            File.SetLastWriteTime(strFile, new DateTime(2020, 1, 2, 3, 4, 5));
            FileInfo objInfo = new FileInfo(strFile);
            // The metadata carries the file's times, its length and a read-only flag. IsReadOnly
            // is true even though the written file is not, so the unlock test can see that the
            // attribute comes from the metadata.
            CFPLMetaData md = new CFPLMetaData
            {
                UserProfileGuids = new List<string> { strUserGuid },
                CreationTime = objInfo.CreationTime, CreationTimeUtc = objInfo.CreationTimeUtc,
                LastAccessTime = objInfo.LastAccessTime, LastAccessTimeUtc = objInfo.LastAccessTimeUtc,
                LastWriteTime = objInfo.LastWriteTime, LastWriteTimeUtc = objInfo.LastWriteTimeUtc,
                IsReadOnly = true, FileLength = objInfo.Length
            };
            Assert.AreEqual(enumLockingResult.LOCKINGRESULT_OK, CItemLocker.Lock(md, strFile, strFile + CItemManager.GetFileExtension()));
            // Deleting the plain file leaves only the locked item, so a file at the original path
            // can only come from unlocking.
            File.Delete(strFile);
            return strFile + CItemManager.GetFileExtension();
        }

        /// <summary>
        /// Runs CLockingManager's unlock worker on this thread, as StartUnlockingItem hands it the items
        /// and the user's GUIDs; its last step, closing the WPF dialogs (StopOperation), cannot run under Mono.
        /// </summary>
        private static object RunUnlockWorker(List<string> lststrItems)
        {
            List<string> lststrUserGuids;
            // GetUserGuidList must succeed; its list goes to the worker in place of the one
            // StartUnlockingItem would pass.
            Assert.IsTrue(new CDataStoreManager().GetUserGuidList(Environment.UserName, Environment.UserDomainName, out lststrUserGuids));
            CLockingManager objManager = new CLockingManager();
            SetField(objManager, "m_lststrItemsToBeLockedUnLocked", lststrItems);
            SetField(objManager, "m_strListUserProfileGuid", lststrUserGuids);
            // Gives the worker a dispatcher that belongs to the test thread.
            SetField(objManager, "m_dpPrimaryDispatcher", System.Windows.Threading.Dispatcher.CurrentDispatcher);
            try
            {
                // Invoking the private worker directly runs it synchronously on this thread, so
                // the files are unlocked once Invoke returns or throws.
                typeof(CLockingManager).GetMethod("StartUnlockingItemThreaded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objManager, null);
            }
            catch (TargetInvocationException e) when (e.InnerException is MissingMethodException)
            {
            }
            return objManager;
        }

        private static void SetField(object objTarget, string strName, object objValue)
        {
            // If a field is renamed, GetField returns null and SetValue throws a
            // NullReferenceException.
            objTarget.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(objTarget, objValue);
        }

        [Test]
        public void UnlockGivesTheOwnerBackTheFileAndShredsTheLockedCopy()
        {
            // The content is 450,003 characters, and its last three differ from the rest, so a
            // truncated restore fails the compare.
            string strContent = new string('x', 450000) + "end";
            string strItem = Lock("report.txt", strContent, Owner), strOthers = Lock("other.txt", "other", Other);
            // Only the Owner item goes to the worker; other.txt stays locked for the check below.
            object objManager = RunUnlockWorker(new List<string> { strItem });

            string strOriginal = Path.Combine(m_strDir, "report.txt");
            Assert.AreEqual(strContent, File.ReadAllText(strOriginal));
            Assert.AreEqual(new DateTime(2020, 1, 2, 3, 4, 5), File.GetLastWriteTime(strOriginal));
            Assert.IsTrue(new FileInfo(strOriginal).IsReadOnly);
            Assert.IsFalse(File.Exists(strItem));

            // Another user's item is refused before it is unlocked (the worker then shows a message box).
            CFPLMetaData md;
            // This overload of UnLock is used here only for the metadata it returns, which carries
            // Other's GUID list.
            CItemUnLocker.UnLock(strOthers, out md);
            // The second slot stands for the method's out argument and is passed as null through
            // reflection.
            object[] lstobjArgs = { md.UserProfileGuids, null };
            Assert.IsFalse((bool)typeof(CLockingManager).GetMethod("CheckAuthorizedUser", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objManager, lstobjArgs));
        }

        [Test]
        public void TamperedLockedFileIsNotUnlocked()
        {
            string strItem = Lock("report.txt", "secret", Owner);
            byte[] lstbytLocked = File.ReadAllBytes(strItem);
            lstbytLocked[lstbytLocked.Length - 1] ^= 1; // the metadata hash is last
            File.WriteAllBytes(strItem, lstbytLocked);
            // With the hash broken, the unlock must fail and no file may appear at the original
            // path.
            Assert.AreEqual(enumLockingResult.LOCKINGRESULT_FAILED, CItemUnLocker.UnLock(strItem, Owner, CItemManager.GetOriginalFilePath(strItem)));
            Assert.IsFalse(File.Exists(CItemManager.GetOriginalFilePath(strItem)));
        }

        [Test]
        public void UnlockWithoutTheUsersGuidsIsNotReportedAsStarted()
        {
            BioLayer.FV.Remove(FVType.GUID_FV);
            // With no GUIDs under GUID_FV, UnLockItem returns -1 rather than reporting an unlock
            // as started.
            Assert.AreEqual(-1, CFPLModule.GetInstance().UnLockItem(Environment.UserName, Environment.UserDomainName, new List<string>()));
        }

        [Test]
        public void UnlockCommandTakesTheNamedItems()
        {
            List<string> lststrItems;
            string strOperation;
            // The text splits on '?': the leading 2 is the command, and each later non-empty field
            // is an item, so the trailing '?' adds nothing.
            CFPLGUIController.Parser("2?C:\\a.txt.fpl?C:\\b.fld?", out lststrItems, out strOperation);
            CollectionAssert.AreEqual(new[] { "C:\\a.txt.fpl", "C:\\b.fld" }, lststrItems);
        }

        [Test]
        public void UnlockAllCommandStoresTheUnlockedItemsToTheKeyStore()
        {
            string strUnlocked = Path.Combine(m_strDir, "a.txt"), strStillLocked = Path.Combine(m_strDir, "b.txt");
            File.WriteAllText(strUnlocked, "a");
            // Both items are listed as locked, but only a.txt exists as a plain file on disk.
            BioLayer.FV[FVType.LOCKED_FILES_FV] = new List<string> { strUnlocked + ".fpl", strStillLocked + ".fpl" };
            // Main is private, so it is invoked by reflection with the command "5?" as its single
            // argument.
            typeof(CFPLGUIController).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "5?" } });
            // Only the path whose plain file exists is stored, and it is stored without its
            // extension.
            CollectionAssert.AreEqual(new[] { strUnlocked }, BioLayer.KeyStore);
        }
    }
}
