// Verbs for 006: the sensor engine COAE, on the sensor stand-in.
using System;
using SyraRia.OAE;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>oae-sensor: connects to the sensor and prints what COAE reports of it.</summary>
        public static int oae_sensor(string[] a)
        {
            COAE oae = COAE.GetInstance();
            oae.Initialize();
            bool secure, init, flash, corrupt;
            int id;
            bool ok = oae.GetSensorAllProperty(out secure, out init, out id, out flash, out corrupt);
            Console.WriteLine("connected=" + oae.IsSensorConnected() + " properties=" + ok + " secure=" + secure + " initialized=" + init
                + " productID=0x" + id.ToString("X") + " flash=" + flash + " flashCorrupt=" + corrupt + " sdk=" + oae.GetSDKType());
            oae.UnInitialize();
            return 0;
        }
    }
}
