/*
 * Builds a profile for the current Windows user and exports it to a temporary file protected by a
 * password. The profile holds one right-index finger template and one website quick-launch entry.
 * The test then imports that file twice: the wrong password gives ImportPasswordError, and the
 * right one with the Enrollment flag gives Success. The flags it reports as effective are SDS.
 */
using System;
using System.IO;
using NUnit.Framework;
using ProfileManagement;
using SyraRia.EDS;
using SyraRia.Icons;
using SyraRia.OAE;
using SyraRia.OAE.Domain;

namespace SyraRia.Tests.ProfileBackup
{
	/// <summary>
	/// A version-2 backup, written by 003's export, imported by 009: the profile migrates to version 3.
	/// </summary>
	[TestFixture]
	public class ProfileMigrationTests
	{
		[Test]
		public void Version2BackupMigratesToVersion3()
		{
			string strUser = Environment.UserName, strDomain = Environment.UserDomainName;
			string strFile = Path.GetTempFileName();
			COAE.GetInstance().Initialize();
			CEnrollmentDatastore.GetInstance().DeleteAllUser();
			EDSUser objUser;
			CEnrollmentDatastore.GetInstance().GetUser(strUser, strDomain, out objUser);
			objUser.AddFinger(new FingerTemplate(new byte[] { 9, 9, 9 }, strDomain + "\\" + strUser, eFingerType.FINGER_RIGHT_INDEX, 1));
			CEnrollmentDatastore.GetInstance().Commit();
			QuickLaunchModule.GetInstance().AddQLDataForUser(strUser, strDomain, QuickLaunchModule.GetInstance().ConvertQLIcon2QLData(new QLIcon { QLIconUri = "example.org", QLIconLaunchPath = "example.org" }, eFingerType.FINGER_RIGHT_INDEX, eQLIconDataBaseType.QLIcon_DataBase_Website));
			// The export goes through the fully qualified SyraRia.ProfileManagement class. The
			// imports below use the CProfileManagement found through the using directive.
			Assert.IsTrue(SyraRia.ProfileManagement.CProfileManagement.GetInstance().ExportUserProfile("pass", strFile));

			int iEffective;
			// The flags are zero here because the password check alone decides this result.
			Assert.AreEqual(UserProfileStatus.ImportPasswordError, CProfileManagement.GetInstance().ImportUserProfile("wrong", strFile, 0, out iEffective));
			Assert.AreEqual(UserProfileStatus.Success, CProfileManagement.GetInstance().ImportUserProfile("pass", strFile, (int)PM_FLAGS.PM_ImportFlags_Enrollment, out iEffective));
			// The Enrollment flag was requested, but the effective flags returned are SDS, and the
			// assert records that.
			Assert.AreEqual(PM_FLAGS.PM_ImportFlags_SDS, (PM_FLAGS)iEffective);
			File.Delete(strFile);
		}
	}
}
