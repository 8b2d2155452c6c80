/*
 * Each test starts from a .tsd backup that SetUp exports with the passphrase "secret", after
 * turning the Fus and WLO settings on and storing a vCard. TearDown deletes that file. Imports go
 * through CProfileManagement, and the tests check the status, the effective flags and the vCard
 * that comes back. Other tests read or write the file directly with CPMPersistentManager, or
 * delete the session user.
 */
using System.IO;
using BioLayerAdapter;
using NUnit.Framework;
using ProfileManagement;

namespace SyraRia.Tests.ProfileBackup
{
	/// <summary>
	/// The version-3 profile backup (009): the current user's profile exported to a .tsd file and imported back.
	/// </summary>
	[TestFixture]
	public class CProfileManagementTests
	{
		private string m_strFile;

		[SetUp]
		public void ExportProfile()
		{
			BioLayer.TouchControl.IsFusEnabled = 1;
			BioLayer.APPControl.IsWLOEnabled = 1;
			new BioLayer().SetvCard(new vCard("nick", "Full Name", "", "nick@example.org", "", "", ""));
			m_strFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tsd");
			Assert.AreEqual(UserProfileStatus.Success, CProfileManagement.GetInstance().ExportUserProfile("secret", m_strFile));
			// Clearing the vCard after the export lets the import tests tell whether an import
			// brought it back.
			new BioLayer().SetvCard(new vCard());
		}

		[TearDown]
		public void DeleteFile()
		{
			File.Delete(m_strFile);
		}

		private UserProfileStatus Import(string strPassword, PM_FLAGS eFlags, out PM_FLAGS eEffective)
		{
			// ImportUserProfile takes and returns the flags as int, so the helper casts both ways
			// and the tests can compare PM_FLAGS values.
			int iEffective;
			UserProfileStatus eStatus = CProfileManagement.GetInstance().ImportUserProfile(strPassword, m_strFile, (int)eFlags, out iEffective);
			eEffective = (PM_FLAGS)iEffective;
			return eStatus;
		}

		[Test]
		public void ImportBringsBackSettingsAndvCard()
		{
			PM_FLAGS eEffective;
			Assert.AreEqual(UserProfileStatus.Success, Import("secret", PM_FLAGS.PM_ImportFlags_Enrollment | PM_FLAGS.PM_ImportFlags_WLO, out eEffective));
			// WLO is asked for but is not among the effective flags, while SDS and WDS are added;
			// the test holds the import to exactly this set.
			Assert.AreEqual(PM_FLAGS.PM_ImportFlags_Enrollment | PM_FLAGS.PM_ImportFlags_SDS | PM_FLAGS.PM_ImportFlags_WDS, eEffective);
			vCard card = new vCard();
			new BioLayer().GetvCard(ref card);
			Assert.AreEqual("nick", card.Nickname);
			Assert.AreEqual("nick@example.org", card.Email);

			UserProfileCollection objCollection;
			// Reads the backup directly to check that the export wrote the Fus and WLO values of 1
			// set in SetUp.
			CPMPersistentManager.GetInstance().Load("secret", m_strFile, out objCollection);
			EDSUserVersion3 objUser = ((UserProfileVersion3)objCollection.UserProfiles[0]).EDSUser;
			Assert.AreEqual(1, objUser.IsFusEnabled);
			Assert.AreEqual(1, objUser.IsWLOEnabled);
		}

		[Test]
		public void WithoutFlagsEnrollmentIsSkippedAndHeldWebsitesKept()
		{
			PM_FLAGS eEffective;
			// The result of this first import is not checked; the assertions apply to a second
			// import over the state the first one leaves.
			Import("secret", 0, out eEffective);
			Assert.AreEqual(UserProfileStatus.Success, Import("secret", 0, out eEffective));
			Assert.AreEqual(PM_FLAGS.PM_ImportFlags_SDS, eEffective);
			vCard card = new vCard();
			new BioLayer().GetvCard(ref card);
			// Without the Enrollment flag, the vCard cleared in SetUp stays empty.
			Assert.IsNull(card.Nickname);
		}

		[Test]
		public void FailedSaveKeepsTheOldBackup()
		{
			UserProfileCollection objCollection;
			CPMPersistentManager.GetInstance().Load("secret", m_strFile, out objCollection);
			// An entry the serializer cannot write makes the save fail part way.
			objCollection.UserProfiles.Add(new System.Diagnostics.Stopwatch());
			Assert.AreEqual(UserProfileStatus.Error, CPMPersistentManager.GetInstance().Save(objCollection, "secret", m_strFile));
			// Removes any .tmp file the failed save left beside the backup; File.Delete does
			// nothing if there is none.
			File.Delete(m_strFile + ".tmp");
			// Reloading replaces the collection that held the Stopwatch, so a count of one shows
			// the file on disk still holds the exported profile.
			Assert.AreEqual(UserProfileStatus.Success, CPMPersistentManager.GetInstance().Load("secret", m_strFile, out objCollection));
			Assert.AreEqual(1, objCollection.UserProfiles.Count);
		}

		[Test]
		public void DeletingTheSessionUserClearsItsvCard()
		{
			new BioLayer().SetvCard(new vCard("nick", "", "", "", "", "", ""));
			// DeleteUser is expected to report 1 for the session user, and that user's vCard must
			// then be gone.
			Assert.AreEqual(1, CEDSPersistenceManagerVersion3.GetInstance().DeleteUser(System.Environment.UserName, System.Environment.UserDomainName));
			vCard card = new vCard();
			new BioLayer().GetvCard(ref card);
			Assert.IsNull(card.Nickname);
		}

		[Test]
		public void WrongPassphraseAndBrokenCrcAreRefused()
		{
			PM_FLAGS eEffective;
			Assert.AreEqual(UserProfileStatus.ImportPasswordError, Import("wrong", PM_FLAGS.PM_ImportFlags_Enrollment, out eEffective));
			byte[] byData = File.ReadAllBytes(m_strFile);
			// With the right passphrase, a file whose middle byte has every bit flipped (index 500
			// of a 1000-byte file) must be refused with ImportCRCCheckError and no flags applied.
			byData[byData.Length / 2] ^= 0xFF;
			File.WriteAllBytes(m_strFile, byData);
			Assert.AreEqual(UserProfileStatus.ImportCRCCheckError, Import("secret", PM_FLAGS.PM_ImportFlags_Enrollment, out eEffective));
			Assert.AreEqual((PM_FLAGS)0, eEffective);
		}
	}
}
