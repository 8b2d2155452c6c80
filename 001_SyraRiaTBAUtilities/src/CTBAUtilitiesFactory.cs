using System;
using System.Runtime.InteropServices;

namespace SyraRia.TBAUtilities
{
    /*! \brief Factory class exposed to COM.
     * 
     * <b>IDBTBAUtilities GetInstance()</b> gets the DB utilities instance.
     * */
    [ComVisible(true), Guid("C9AAC914-9062-4510-95FA-A627CC846CD3"), ClassInterface(ClassInterfaceType.None)]
    public class CTBAUtilitiesFactory : ITBAUtilitiesFactory
    {
        /// <summary>
        /// A public parameterless constructor lets COM clients create the factory through its
        /// registered Guid.
        /// </summary>
        public CTBAUtilitiesFactory()
        {
        }

        /*
         * DESCRIPTION: It returns the DB utilities object
         * OUTPUT: returns the DB utilities object
         */
        public IDBTBAUtilities GetInstance()
        {
            IDBTBAUtilities plugin = null;
            // No object is held here; each call returns whatever CDBUtilities.GetInstance gives.
            plugin = CDBUtilities.GetInstance();
            return plugin;
        }
    }
}
