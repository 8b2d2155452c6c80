/*
 * Declares the profile import and export operations, covering the session user, all users or a
 * chosen set of EDS users, each keyed by password and file name.
 */
using System.Collections.Generic;
using SyraRia.EDS;
namespace SyraRia.ProfileManagement
{
	public interface IProfileManagement
	{
		 int ImportUserProfile(string password,string strfilename);
		 bool ExportUserProfile(string password,string strfilename);
		 bool IsUserProfileExportable();
		 int ImportAllUserProfile(string password,string strfilename);
		 bool ExportAllUserProfile(string password,string strfilename);
		 bool ExportSelectUserProfile(string password,string strfilename,List<EDSUser> lstEDSUser);
		
	}
}
