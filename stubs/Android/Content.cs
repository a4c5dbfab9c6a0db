// Stand-in for Mono.Android's Android.Content, Android.Content.Res, Android.Net, Android.Util, Android.Widget and
// Android.Resource: a context whose system calls the device records, resources read from the app's drawables, and
// the few widgets the renderers create; Log and Toast write a line to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string WindowService = "window";

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        public Java.Lang.Object GetSystemService(string name)
        {
            // Only the window service exists here: any other name gives null, while Android
            // returns the matching system service.
            return name == WindowService ? new Android.Views.WindowManager() : null;
        }

        public void SendBroadcast(Intent intent)
        {
            ActivityThread.Broadcasts.Add(intent);
        }

        /// <summary>Records the intent; one that names an activity of the app starts it, after the caller returns.</summary>
        public void StartActivity(Intent intent)
        {
            ActivityThread.StartedActivities.Add(intent);
            // An intent that names no activity of the app is only recorded. On Android the system
            // resolves it to a matching activity, or throws ActivityNotFoundException when none
            // matches.
            if (intent.Component != null)
                Android.OS.Looper.MainLooper.Post(() => ActivityThread.Start(intent.Component, intent));
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1
    }

    public class Intent : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>An intent that starts the given activity of the app.</summary>
        public Intent(Context packageContext, Type type)
        {
            // packageContext is ignored here. Component holds the activity's type itself rather
            // than a component name built from the context's package.
            Component = type;
        }

        public string Action { get; private set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Type Component { get; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, Android.OS.IParcelable value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras.TryGetValue(name, out var value) ? value as string : null;
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static Resources System { get; } = new Resources();

        /// <summary>A phone screen of 360 x 640 layout units at two pixels each.</summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        /// <summary>The drawable whose id the app's Resource.Drawable class gives: Resources/drawable/name.png beside the app.</summary>
        public Drawable GetDrawable(int id)
        {
            var name = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes().Where(t => t.FullName.EndsWith(".Resource+Drawable")))
                .SelectMany(t => t.GetFields())
                .First(f => f.IsLiteral && (int)f.GetRawConstantValue() == id).Name;
            return new BitmapDrawable(this, BitmapFactory.DecodeFile(DrawablePath(name)));
        }

        /// <summary>The file of a drawable named with or without its .png extension.</summary>
        internal static string DrawablePath(string name)
        {
            return global::System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "drawable",
                global::System.IO.Path.HasExtension(name) ? name : name + ".png");
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri FromFile(Java.IO.File file)
        {
            // The path is joined as it stands. Android's Uri.fromFile encodes it, so a space in
            // the path would show as %20 in ToString.
            return new Uri("file://" + file.AbsolutePath);
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; } = 2;
        public int WidthPixels { get; } = 720;
        public int HeightPixels { get; } = 1280;
    }

    public static class Log
    {
        public static int Info(string tag, string msg)
        {
            Console.WriteLine("I/" + tag + ": " + msg);
            // Always 0 here, while Android's Log.i returns the number of bytes written.
            return 0;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast : Java.Lang.Object
    {
        private string _text;

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            // The context and the duration are ignored. Show only writes the text to standard
            // output.
            return new Toast { _text = text };
        }

        public void Show()
        {
            Console.WriteLine("Toast: " + _text);
        }
    }

    public class EditText : Android.Views.View
    {
        public EditText(Android.Content.Context context) : base(context)
        {
        }

        public bool SelectAllOnFocus { get; private set; }

        public void SetSelectAllOnFocus(bool selectAllOnFocus)
        {
            SelectAllOnFocus = selectAllOnFocus;
        }
    }

    public class CompoundButton : Android.Views.View
    {
        private bool _checked;

        public CompoundButton(Android.Content.Context context) : base(context)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Android.Content.Context context) : base(context)
        {
        }

        public Drawable ThumbDrawable { get; set; }
        public Drawable TrackDrawable { get; set; }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class ListView : Android.Views.ViewGroup
    {
        public ListView(Android.Content.Context context) : base(context)
        {
        }

        public int Selector { get; private set; }
        public Color CacheColorHint { get; set; }

        public void SetSelector(int resID)
        {
            Selector = resID;
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
