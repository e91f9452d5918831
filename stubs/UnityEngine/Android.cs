// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass: stands in for the device. It answers
// the Java calls the game makes: the current activity, its files dir (Engine.DataDir, created),
// its package name (Engine.PackageName), Uri.parse, Intent.setData, and startActivity, which prints
// the intent ("intent: ..."). Any other call throws.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_className;
        readonly object[] m_args;
        AndroidJavaObject m_data;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
            m_args = args ?? new object[0];
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Answer(m_className + "." + methodName, args);
        }

        public void Call(string methodName, params object[] args) { Answer(m_className + "." + methodName, args); }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
            throw Unknown(m_className + "." + fieldName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Answer(m_className + "." + methodName, args);
        }

        object Answer(string call, object[] args)
        {
            switch (call)
            {
                case "android.app.Activity.getFilesDir":
                    return new AndroidJavaObject("java.io.File", Path.GetFullPath(Engine.DataDir));
                case "java.io.File.getCanonicalPath":
                    // Creates the directory here, unlike Java's getCanonicalPath, which only
                    // resolves the path and creates nothing.
                    Directory.CreateDirectory((string)m_args[0]);
                    return m_args[0];
                case "android.app.Activity.getPackageName":
                    return Engine.PackageName;
                case "android.net.Uri.parse":
                    return new AndroidJavaObject("android.net.Uri", args[0]);
                case "android.content.Intent.setData":
                    m_data = (AndroidJavaObject)args[0];
                    return this;
                case "android.app.Activity.startActivity":
                    // Only prints the intent in this stub; no activity is started, unlike on a
                    // device.
                    Engine.Log.WriteLine("intent: " + args[0]);
                    return null;
            }
            throw Unknown(call);
        }

        static Exception Unknown(string what) { return new NotSupportedException("The device stand-in does not know " + what + "."); }

        public override string ToString()
        {
            string text = m_className + (m_args.Length > 0 ? " " + string.Join(" ", m_args) : "");
            return m_data == null ? text : text + " data=" + m_data.m_args[0];
        }

        /// <summary>
        /// Releases nothing in this stub, unlike Unity, where Dispose frees the object's Java
        /// reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
