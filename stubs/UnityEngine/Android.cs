// Plain stand-in for the Android device behind the Unity engine's AndroidJavaClass and
// AndroidJavaObject (UnityEngine): there is no Java here. An object records the calls made on it,
// startActivity writes the intent it is given to the console, and the locale and file queries
// answer from this machine. It is not Unity's code; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private static Dictionary<string, object> _constants = new Dictionary<string, object>
        {
            ["ACTION_SEND"] = "android.intent.action.SEND",
            ["EXTRA_TEXT"] = "android.intent.extra.TEXT",
            ["EXTRA_STREAM"] = "android.intent.extra.STREAM",
            ["EXTRA_EMAIL"] = "android.intent.extra.EMAIL",
            ["EXTRA_SUBJECT"] = "android.intent.extra.SUBJECT",
            ["FLAG_GRANT_READ_URI_PERMISSION"] = 1,
        };

        private readonly string _className;
        private readonly object[] _args;
        private readonly List<string> _calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            _args = args;
        }

        /// <summary>
        /// An intent's setters answer the intent itself, so the calls chain as on the device.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            _calls.Add(Show(methodName, args));
            switch (methodName)
            {
                case "getCountry":
                    return (T)(object)RegionInfo.CurrentRegion.TwoLetterISORegionName;
                case "exists":
                    return (T)(object)File.Exists((string)_args[0]);
                default:
                    return (T)(object)this;
            }
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity")
            {
                Console.WriteLine("startActivity " + args[0]);
            }
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "fromFile":
                    return (T)(object)new AndroidJavaObject("android.net.Uri", "file://" + ((AndroidJavaObject)args[0])._args[0]);
                default:
                    return (T)(object)new AndroidJavaObject(_className + "." + methodName, args);
            }
        }

        public T GetStatic<T>(string fieldName) => fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject(_className + ".currentActivity") : (T)_constants[fieldName];

        public override string ToString() => Show(_className, _args) + string.Concat(_calls.Select(c => "." + c));

        private static string Show(string name, object[] args) => name + "(" + string.Join(", ", args.Select(a => a is string[] list ? "[" + string.Join(", ", list) + "]" : a)) + ")";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
