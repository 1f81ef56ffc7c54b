/*
 * Sends messages to Unity's log with a fixed tag, at info, warning or error level. If the Unity
 * call throws, the same tagged text is written to standard output instead.
 */
using System;
using UnityEngine;

namespace SolreTor.Net
{
    public class BNetDebug
    {
        //}:::::::::::::::::::::::::::::::::::::::::::::::::
        private BNetDebug()
        {
        }

        //}:::::::::::::::::::::::::::::::::::::::::::::::::
        public static void Log(object msg)
        {
            // Any exception from Debug.Log is caught here, so a failing Unity log still produces
            // output.
            try
            {
                Debug.Log("BNet>>>>>>>>>>>>>>>>>> " + msg);
            }
            catch
            {
                Console.WriteLine("BNet>>>>>>>>>>>>>>>>>> " + msg);
            }
        }

        //}:::::::::::::::::::::::::::::::::::::::::::::::::
        public static void LogWarning(object msg)
        {
            try
            {
                Debug.LogWarning("BNet>>>>>>>>>>>>>>>>>> " + msg);
            }
            catch
            {
                // The fallback is plain Console output, so the warning level is not kept.
                Console.WriteLine("BNet>>>>>>>>>>>>>>>>>> " + msg);
            }
        }

        //}:::::::::::::::::::::::::::::::::::::::::::::::::
        public static void LogError(object msg)
        {
            try
            {
                Debug.LogError("BNet>>>>>>>>>>>>>>>>>> " + msg);
            }
            catch
            {
                // The error level is likewise lost in the fallback.
                Console.WriteLine("BNet>>>>>>>>>>>>>>>>>> " + msg);
            }
        }
    }
}
