// Stand-in for UnityEngine (Android bridge): AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable, AndroidJavaException.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A Java object. There is no Java here: the classes and methods the project calls are answered
    /// from this machine (paths under the data root, free space of the real file system, the head
    /// rotation from the main camera); calls whose effect is device UI are logged and ignored; any
    /// other class or method throws AndroidJavaException as a missing Java class or method would.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal object payload;                         // a path, a runnable, ...
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            AndroidRuntime.Construct(this, args ?? new object[0]);
        }

        internal AndroidJavaObject(string className, object payload, bool internalCtor)
        {
            this.className = className;
            this.payload = payload;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidRuntime.Invoke(this, false, methodName, args ?? new object[0]);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return AndroidRuntime.Convert<ReturnType>(AndroidRuntime.Invoke(this, false, methodName, args ?? new object[0]));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidRuntime.Invoke(this, true, methodName, args ?? new object[0]);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return AndroidRuntime.Convert<ReturnType>(AndroidRuntime.Invoke(this, true, methodName, args ?? new object[0]));
        }

        /// <summary>
        /// Only the fields this stub fills in can be read: the layout params' screenBrightness, and
        /// the package info's packageName and versionName. Any other name throws NoSuchFieldError.
        /// Unity reads whatever field the Java object has.
        /// </summary>
        public FieldType Get<FieldType>(string fieldName)
        {
            object value;
            if (!fields.TryGetValue(fieldName, out value))
                throw new AndroidJavaException("java.lang.NoSuchFieldError: no field " + fieldName + " in " + className);
            return AndroidRuntime.Convert<FieldType>(value);
        }

        /// <summary>
        /// A field that is not already in the dictionary throws. So only those same fields can be
        /// written, and nothing reaches a device.
        /// </summary>
        public void Set<FieldType>(string fieldName, FieldType val)
        {
            if (!fields.ContainsKey(fieldName))
                throw new AndroidJavaException("java.lang.NoSuchFieldError: no field " + fieldName + " in " + className);
            fields[fieldName] = val;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return AndroidRuntime.Convert<FieldType>(AndroidRuntime.GetStatic(className, fieldName));
        }

        /// <summary>
        /// The body is empty here. Unity's Dispose releases the object's Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// Only the thirteen names in Known load here. Unity throws the same ClassNotFoundException
        /// only for a class the device's Java runtime lacks.
        /// </summary>
        public AndroidJavaClass(string className) : base(className, null, true)
        {
            if (!AndroidRuntime.IsKnownClass(className))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }

    internal static class AndroidRuntime
    {
        private const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        private const string Activity = "com.unity3d.player.UnityPlayerActivity";
        private const string File = "java.io.File";
        private const string Environment = "android.os.Environment";
        private const string StatFs = "android.os.StatFs";
        private const string Window = "android.view.Window";
        private const string LayoutParams = "android.view.WindowManager$LayoutParams";
        private const string ContentResolver = "android.content.ContentResolver";
        private const string SettingsSystem = "android.provider.Settings$System";
        private const string PackageManager = "android.content.pm.PackageManager";
        private const string PackageInfo = "android.content.pm.PackageInfo";
        private const string Toast = "android.widget.Toast";
        private const string SensorPlugin = "jp.kshoji.unity.sensor.UnitySensorPlugin";

        private const int StatFsBlockSize = 4096;

        private static readonly HashSet<string> Known = new HashSet<string>
        {
            UnityPlayer, Activity, File, Environment, StatFs, Window, LayoutParams, ContentResolver,
            SettingsSystem, PackageManager, PackageInfo, Toast, SensorPlugin,
        };

        // Device state the calls change.
        private static readonly Dictionary<string, int> s_systemSettings = new Dictionary<string, int>();
        private static AndroidJavaObject s_window;
        private static AndroidJavaObject s_sensorPlugin;

        internal static void Reset()
        {
            lock (s_systemSettings) s_systemSettings.Clear();
            s_window = null;
            s_sensorPlugin = null;
        }

        internal static bool IsKnownClass(string name) => name != null && Known.Contains(name);

        internal static void Construct(AndroidJavaObject obj, object[] args)
        {
            // Only java.io.File and StatFs can be built with this constructor. Every other known
            // class throws NoSuchMethodError for <init>, where a device would construct it.
            switch (obj.className)
            {
                case File:
                    obj.payload = Arg<string>(obj, "<init>", args, 0);
                    return;
                case StatFs:
                    string path = Arg<string>(obj, "<init>", args, 0);
                    if (path == null || (!Directory.Exists(path) && !System.IO.File.Exists(path)))
                        throw new AndroidJavaException("java.lang.IllegalArgumentException: Invalid path: " + path);
                    obj.payload = path;
                    return;
            }
            if (!IsKnownClass(obj.className))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + obj.className);
            throw NoSuchMethod(obj, "<init>", args);
        }

        internal static object GetStatic(string className, string field)
        {
            switch (className + "." + field)
            {
                case UnityPlayer + ".currentActivity": return new AndroidJavaObject(Activity, null, true);
                case SettingsSystem + ".SCREEN_BRIGHTNESS": return "screen_brightness";
                case SettingsSystem + ".SCREEN_BRIGHTNESS_MODE": return "screen_brightness_mode";
                case Toast + ".LENGTH_SHORT": return 0;
                case Toast + ".LENGTH_LONG": return 1;
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + field + " in " + className);
        }

        internal static object Invoke(AndroidJavaObject obj, bool isStatic, string method, object[] args)
        {
            string key = (isStatic ? "static " : "") + obj.className + "." + method;
            switch (key)
            {
                // The activity.
                case Activity + ".getExternalFilesDir":
                {
                    string type = Arg<string>(obj, method, args, 0);
                    return Dir(string.IsNullOrEmpty(type) ? Application.persistentDataPath : Path.Combine(Application.persistentDataPath, type));
                }
                case Activity + ".getFilesDir": return Dir(Path.Combine(Engine.Options.DataRoot, "internal", "files"));
                case Activity + ".getCacheDir": return Dir(Path.Combine(Engine.Options.DataRoot, "internal", "cache"));
                case Activity + ".getExternalCacheDir": return Dir(Application.temporaryCachePath);
                case Activity + ".getPackageName": return Application.identifier;
                case Activity + ".getPackageManager": return new AndroidJavaObject(PackageManager, null, true);
                case Activity + ".getContentResolver": return new AndroidJavaObject(ContentResolver, null, true);
                case Activity + ".getWindow":
                    if (s_window == null) s_window = new AndroidJavaObject(Window, null, true);
                    return s_window;
                // The runnable goes to Engine.Post rather than to an Android UI thread.
                case Activity + ".runOnUiThread":
                {
                    AndroidJavaRunnable runnable = Arg<AndroidJavaRunnable>(obj, method, args, 0);
                    if (runnable != null) Engine.Post(() => runnable());
                    return null;
                }

                // java.io.File
                case File + ".getCanonicalPath": return Path.GetFullPath((string)obj.payload).TrimEnd('/');
                case File + ".getAbsolutePath": return Path.GetFullPath((string)obj.payload);
                case File + ".getPath":
                case File + ".toString": return (string)obj.payload;

                case "static " + Environment + ".getExternalStorageDirectory": return Dir(Path.Combine(Engine.Options.DataRoot, "sdcard"));

                // android.os.StatFs: the real file system's space (free space as the player's option sets it), in 4 KiB blocks.
                case StatFs + ".getBlockSize": return StatFsBlockSize;
                case StatFs + ".getAvailableBlocks": return Blocks(Engine.Options.FreeSpace ?? new DriveInfo((string)obj.payload).AvailableFreeSpace);
                case StatFs + ".getFreeBlocks": return Blocks(Engine.Options.FreeSpace ?? new DriveInfo((string)obj.payload).TotalFreeSpace);
                case StatFs + ".getBlockCount": return Blocks(new DriveInfo((string)obj.payload).TotalSize);

                // The window: its attributes are kept; applying them is device UI.
                case Window + ".getAttributes":
                    if (!(obj.payload is AndroidJavaObject))
                    {
                        var lp = new AndroidJavaObject(LayoutParams, null, true);
                        lp.fields["screenBrightness"] = -1f; // BRIGHTNESS_OVERRIDE_NONE
                        obj.payload = lp;
                    }
                    return obj.payload;
                // The params are only kept and their screenBrightness logged. The screen's
                // brightness does not change as it would on a device.
                case Window + ".setAttributes":
                {
                    var lp = Arg<AndroidJavaObject>(obj, method, args, 0);
                    if (lp != null) obj.payload = lp;
                    Debug.Log("[Android] window attributes set: screenBrightness=" + (lp != null && lp.fields.ContainsKey("screenBrightness") ? lp.fields["screenBrightness"] : null));
                    return null;
                }

                // The value goes into a dictionary the whole process shares, and only getInt reads
                // it back. No permission is checked, whereas a device needs the WRITE_SETTINGS
                // permission to write system settings.
                case "static " + SettingsSystem + ".putInt":
                {
                    string name = Arg<string>(obj, method, args, 1);
                    int value = System.Convert.ToInt32(Arg<object>(obj, method, args, 2));
                    lock (s_systemSettings) s_systemSettings[name] = value;
                    Debug.Log("[Android] Settings.System " + name + " = " + value);
                    return true;
                }
                case "static " + SettingsSystem + ".getInt":
                {
                    string name = Arg<string>(obj, method, args, 1);
                    lock (s_systemSettings)
                    {
                        int value;
                        if (s_systemSettings.TryGetValue(name, out value)) return value;
                    }
                    if (args.Length > 2) return System.Convert.ToInt32(args[2]);
                    throw new AndroidJavaException("android.provider.Settings$SettingNotFoundException: " + name);
                }

                case PackageManager + ".getPackageInfo":
                {
                    string name = Arg<string>(obj, method, args, 0);
                    // Only the app's own package is found. A device would also return info for
                    // other installed packages.
                    if (name != Application.identifier)
                        throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + name);
                    var info = new AndroidJavaObject(PackageInfo, null, true);
                    info.fields["packageName"] = Application.identifier;
                    info.fields["versionName"] = Application.version;
                    return info;
                }

                // Toasts are device UI: logged.
                case "static " + Toast + ".makeText":
                    return new AndroidJavaObject(Toast, System.Convert.ToString(Arg<object>(obj, method, args, 1)), true);
                case Toast + ".show":
                    Debug.Log("[Android] toast: " + obj.payload);
                    return null;

                // The rotation-vector sensor plug-in: the head's rotation is the main camera's.
                case "static " + SensorPlugin + ".getInstance":
                    if (s_sensorPlugin == null) s_sensorPlugin = new AndroidJavaObject(SensorPlugin, new HashSet<string>(), true);
                    return s_sensorPlugin;
                case SensorPlugin + ".setSamplingPeriod":
                    return null;
                case SensorPlugin + ".startSensorListening":
                    ((HashSet<string>)obj.payload).Add(Arg<string>(obj, method, args, 0));
                    return null;
                case SensorPlugin + ".stopSensorListening":
                    ((HashSet<string>)obj.payload).Remove(Arg<string>(obj, method, args, 0));
                    return null;
                case SensorPlugin + ".terminate":
                    ((HashSet<string>)obj.payload).Clear();
                    return null;
                case SensorPlugin + ".getSensorValues":
                {
                    string sensor = Arg<string>(obj, method, args, 0);
                    if (!((HashSet<string>)obj.payload).Contains(sensor)) return null;
                    if (sensor != "rotationvector" && sensor != "gamerotationvector") return null;
                    Camera cam = Camera.main;
                    Quaternion q = cam != null ? cam.transform.rotation : Quaternion.identity;
                    return new float[] { q.x, q.y, q.z, q.w };
                }
            }
            throw NoSuchMethod(obj, method, args);
        }

        internal static T Convert<T>(object value)
        {
            if (value == null) return default(T);
            if (value is T t) return t;
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (value is IConvertible && (target.IsPrimitive || target == typeof(string)))
                return (T)System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            throw new AndroidJavaException("java.lang.ClassCastException: " + value.GetType().Name + " cannot be cast to " + typeof(T).Name);
        }

        private static AndroidJavaObject Dir(string path)
        {
            Directory.CreateDirectory(path);
            return new AndroidJavaObject(File, path, true);
        }

        private static int Blocks(long bytes)
        {
            long blocks = bytes / StatFsBlockSize;
            return blocks > int.MaxValue ? int.MaxValue : (int)blocks;
        }

        private static T Arg<T>(AndroidJavaObject obj, string method, object[] args, int index)
        {
            if (index >= args.Length) throw NoSuchMethod(obj, method, args);
            object a = args[index];
            if (a == null) return default(T);
            if (a is T t) return t;
            throw NoSuchMethod(obj, method, args);
        }

        private static AndroidJavaException NoSuchMethod(AndroidJavaObject obj, string method, object[] args)
        {
            var types = new List<string>();
            foreach (object a in args) types.Add(a == null ? "null" : a.GetType().Name);
            return new AndroidJavaException("java.lang.NoSuchMethodError: no method " + method + "(" + string.Join(", ", types) + ") in " + obj.className);
        }
    }
}
