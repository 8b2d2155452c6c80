// Verbs for 011: enrollment as the suite's host calls CEnrollmentModule; the finger lying on the
// sensor stand-in is named on the command line.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using AuthenTec.DotNetClientLib;
using SyraRia.ENRL;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>enroll-finger USER DOMAIN FINGERID PERSON PASSWORD: PERSON's finger FINGERID lies on the sensor</summary>
        public static int enroll_finger(string[] a)
        {
            CEnrollmentModule module = CEnrollmentModule.GetInstance();
            int last = 2;
            module.EnrollmentUpdateEvent += (code, text, data, custom) => { Console.WriteLine(code + " " + text + " " + data); last = code; };
            IAFSSClient.PlaceFinger(a[3], (eFingerIndex)int.Parse(a[2]));
            module.StartEnrollment(a[0], a[1], int.Parse(a[2]), a[4]);
            // The engine hands its events to this thread's dispatcher; run it until a final code comes.
            Stopwatch watch = Stopwatch.StartNew();
            while (new[] { 2, 4, 5 }.Contains(last) && watch.ElapsedMilliseconds < 15000)
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f => ((DispatcherFrame)f).Continue = false), frame);
                Dispatcher.PushFrame(frame);
                Thread.Sleep(20);
            }
            module.AbortEnrollment();
            return last == 1 ? 0 : 1;
        }

        /// <summary>enrolled-fingers USER DOMAIN</summary>
        public static int enrolled_fingers(string[] a)
        {
            int[] fingers;
            int count = CEnrollmentModule.GetInstance().GetEnrolledFingerIDs(a[0], a[1], out fingers);
            Console.WriteLine(count + ": " + string.Join(" ", fingers.Take(count)));
            return 0;
        }

        /// <summary>delete-finger USER DOMAIN FINGERID</summary>
        public static int delete_finger(string[] a)
        {
            Console.WriteLine(CEnrollmentModule.GetInstance().DeleteEnrolledFinger(a[0], a[1], int.Parse(a[2])));
            return 0;
        }

        /// <summary>delete-user USER DOMAIN</summary>
        public static int delete_user(string[] a)
        {
            Console.WriteLine(CEnrollmentModule.GetInstance().DeleteEnrolledUser(a[0], a[1]));
            return 0;
        }
    }
}
