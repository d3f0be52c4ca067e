// Stand-in for Unity's device APIs (SystemInfo, Handheld, WWW, and the Android Java bridge AndroidJavaClass/AndroidJavaObject): they answer as an Android phone that is not a TV, with no network.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    // No video is shown and the phone does not buzz.
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return true;
        }

        public static void Vibrate() { }
    }

    public class WWW
    {
        const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        // Form encoding as Unity does it: a space becomes '+', reserved and non-ASCII bytes become %xx.
        public static string EscapeURL(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ')
                    result.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0)
                    result.Append('%').Append(b.ToString("x2"));
                else
                    result.Append((char)b);
            }
            return result.ToString();
        }
    }

    // A Java object as the bridge hands it over: its class name and, for a Java string or number,
    // its value. What the game asks is answered from the table below, as the Android phone answers
    // it; anything else comes back as the default of the asked type.
    public class AndroidJavaObject
    {
        readonly string className;
        readonly object value;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        AndroidJavaObject(string className, object value, bool wraps)
        {
            this.className = className;
            this.value = value;
        }

        // Static fields: class name + "." + field.
        static readonly Dictionary<string, object> staticFields = new Dictionary<string, object>
        {
            { "com.unity3d.player.UnityPlayer.currentActivity", new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") },
            { "android.content.Context.UI_MODE_SERVICE", "uimode" },
            { "android.content.res.Configuration.UI_MODE_TYPE_TELEVISION", 4 }
        };

        // Methods: class name + "." + method (+ "(" + first argument + ")" where the answer depends on it).
        // These are the calls SettingsDataAccess.IsAndroidTv makes.
        static readonly Dictionary<string, object> methods = new Dictionary<string, object>
        {
            { "com.unity3d.player.UnityPlayerActivity.getSystemService(uimode)", new AndroidJavaObject("android.app.UiModeManager") },
            // A phone: Configuration.UI_MODE_TYPE_NORMAL, not UI_MODE_TYPE_TELEVISION.
            { "android.app.UiModeManager.getCurrentModeType", 1 }
        };

        static string Text(object arg)
        {
            AndroidJavaObject javaObject = arg as AndroidJavaObject;
            return javaObject != null ? Convert.ToString(javaObject.value) : Convert.ToString(arg);
        }

        // A Java string or boxed number asked for as an AndroidJavaObject comes wrapped.
        static T Answer<T>(object found)
        {
            if (found == null)
                return default(T);
            if (found is T)
                return (T)found;
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(found is string ? "java.lang.String" : "java.lang.Object", found, true);
            AndroidJavaObject javaObject = found as AndroidJavaObject;
            if (javaObject != null && javaObject.value is T)
                return (T)javaObject.value;
            return default(T);
        }

        static T Find<T>(Dictionary<string, object> table, string key, object[] args)
        {
            object found;
            if (args.Length > 0 && table.TryGetValue(key + "(" + Text(args[0]) + ")", out found))
                return Answer<T>(found);
            if (table.TryGetValue(key, out found))
                return Answer<T>(found);
            return default(T);
        }

        public T GetStatic<T>(string fieldName) { return Find<T>(staticFields, className + "." + fieldName, new object[0]); }
        public T Call<T>(string methodName, params object[] args) { return Find<T>(methods, className + "." + methodName, args); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
