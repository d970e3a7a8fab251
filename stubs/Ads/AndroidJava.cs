// Stand-in for the phone's ad plug-in, reached through Unity's Android Java bridge: an ad network
// that always has an ad. Its answers are UnitySendMessage calls to the "UnityADSClass" object,
// delivered at the start of the next frame.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static bool reached, listening;

        internal static void ResetStandIn()
        {
            reached = false;
        }

        public void Call(string method, params object[] args)
        {
            string place = args.Length > 0 ? Convert.ToString(args[0], CultureInfo.InvariantCulture) : "";
            if (method == "isLoaded")
            {
                Answer("GetADSStatus", place + "_1");
            }
            else if (method == "showAds")
            {
                Console.WriteLine("[ads] showing ad " + place);
                Answer("GetADSReward", place + "_1");
                Answer("currAdStatus", "0");
                VideosReady();
            }
        }

        // The stand-in holds no native reference, so there is nothing to release.
        public void Dispose()
        {
        }

        // The activity: its first reach, and every regained focus after it, report the rewarded videos ready.
        internal static AndroidJavaObject Activity()
        {
            if (!listening)
            {
                listening = true;
                Host.FocusChanged += on =>
                {
                    if (on && reached)
                    {
                        VideosReady();
                    }
                };
            }
            if (!reached)
            {
                reached = true;
                VideosReady();
            }
            return new AndroidJavaObject();
        }

        static void VideosReady()
        {
            Answer("GetADSStatus", "3_1");
            Answer("GetADSStatus", "4_1");
        }

        static void Answer(string method, string argument)
        {
            Host.SendMessageNextFrame("UnityADSClass", method, argument);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)Activity();
            }
            return default(T);
        }
    }
}
