namespace SyraRia.FPLDS
{
    /// <summary>
    /// IFPLDataStore - FPL Data Store Method Prototypes
    /// To be inherited by the any class that implements FPL Data Store
    /// </summary>
    public interface IFPLDataStore
    {
        /// <summary>
        /// Returns information about 1 user
        /// </summary>
        /// <param name="strUserName">User name</param>
        /// <param name="objFPLUser_out">User Information</param>
        int GetUser(string strUserName, ref FPLUser objFPLUser_out);

        /// <summary>
        /// Returns information about all users
        /// </summary>
        /// <param name="objUsersCollection_out">Users Collection</param>
        /// <returns>FPLUsersCollection with information about all users</returns>
        int GetAllUsersInfo(out FPLUsersCollection objUsersCollection_out);

        /// <summary>
        /// Commit the current user
        /// </summary>
        /// <returns>success or failure</returns>
        int Commit();

        /// <summary>
        /// This method is to write back to the file after the updation
        /// </summary>
        /// <param name="lstobjFPLUsersCollection">FPL Users collection</param>
        int CommitAllUsersCollection(FPLUsersCollection lstobjFPLUsersCollection);
        /// <summary>
        /// This method is to import the profile
        /// </summary>
        /// <returns>success or failure</returns>
        int ImportProfile();
        /// <summary>
        /// This method is to export the profile
        /// </summary>
        /// <returns>success or failure</returns>
        int ExportProfile();

    }
}
