// Stand-in for Mono.Android and the AppCompat v7 binding (Android can't run here): the members
// LoginPage calls, plus the host's part for example/ and tests/ (start, tap, display, result, toast).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.Util;
using Android.Views;

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public static Resources System { get; } = new Resources();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public class NotFoundException(string message) : Exception(message) { }
    }
}

namespace Android.Content
{
    public abstract class Context
    {
        public Resources Resources => Resources.System;
    }

    public class Intent
    {
        readonly Dictionary<string, string> extras = new();

        /// <summary>
        /// Both arguments are ignored here; on Android they name the activity the intent starts.
        /// </summary>
        public Intent(Context packageContext, Type type) { }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.GetValueOrDefault(name);
    }
}

namespace Android.App
{
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
    }

    public enum Result { }

    public class Activity : Content.Context
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public List<View> Views { get; } = new();
        public Result ResultCode { get; private set; }
        public Content.Intent ResultData { get; private set; }
        public bool IsFinishing { get; private set; }

        public void PerformCreate(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }

        // Resource names each id; the files lie in Resources/ beside the build output.
        Type ResourceClass(string kind) => GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind);

        internal string ResourceFile(string kind, int id, string extension)
        {
            var name = ResourceClass(kind)?.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", kind.ToLowerInvariant(), name + extension);
            return name != null && File.Exists(path) ? path : throw new Resources.NotFoundException($"Resource ID #0x{id:x}");
        }

        public void SetContentView(int layoutResID) => Inflate(XElement.Load(ResourceFile("Layout", layoutResID, ".xml")));

        /// <summary>
        /// Only these five tags and the id, text and layout_width attributes are read here; Android
        /// inflates any view class and applies every attribute.
        /// </summary>
        void Inflate(XElement element)
        {
            View view = element.Name.LocalName switch
            {
                "LinearLayout" => new Widget.LinearLayout(),
                "TextView" => new Widget.TextView(),
                "EditText" => new Widget.EditText(),
                "Button" => new Widget.Button(),
                "android.support.v7.widget.Toolbar" => new Support.V7.Widget.Toolbar(),
                var name => throw new InflateException("Error inflating class " + name)
            };
            var id = (string)element.Attribute(android + "id");
            if (id != null)
                view.Id = (int)ResourceClass("Id").GetField(id.Split('/')[1]).GetValue(null);
            (view as Widget.TextView)?.Text = (string)element.Attribute(android + "text") ?? "";
            var width = (string)element.Attribute(android + "layout_width");
            view.LayoutParameters = new ViewGroup.LayoutParams();
            view.LayoutParameters.Width = width switch { "match_parent" => -1, "wrap_content" => -2,
                _ => (int)(float.Parse(width.TrimEnd('d', 'p')) * Resources.DisplayMetrics.Density + 0.5f) };
            Views.Add(view);
            foreach (var child in element.Elements())
                Inflate(child);
        }

        public T FindViewById<T>(int id) where T : View => (T)Views.FirstOrDefault(view => view.Id == id);

        public void SetResult(Result resultCode, Content.Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>
        /// Only sets the flag here; Android also closes the activity and returns the result to its
        /// caller.
        /// </summary>
        public void Finish() => IsFinishing = true;
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }

    public class View
    {
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;

        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ViewGroup : View
    {
        public class LayoutParams
        {
            public int Width { get; set; }
        }
    }

    public class InflateException(string message) : Exception(message) { }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; } = "";
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class LinearLayout : ViewGroup { }

    public enum ToastLength { Short }

    public class Toast
    {
        string text;

        public static string Latest { get; set; }

        /// <summary>
        /// Context and duration are ignored, and Show prints to the console where Android shows a
        /// popup.
        /// </summary>
        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show()
        {
            Console.WriteLine("Toast: " + text);
            Latest = text;
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup { }
}

namespace Android.Support.V7.App
{
    public class ActionBar(Activity activity)
    {
        public string Title { get; set; }

        /// <summary>
        /// Only checks that the image file exists; Android's SetLogo shows the image in the bar.
        /// </summary>
        public void SetLogo(int resId) => activity.ResourceFile("Mipmap", resId, ".png");
    }

    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar is ignored here; AppCompat makes it the action bar.
        /// </summary>
        public void SetSupportActionBar(Widget.Toolbar toolbar) => SupportActionBar = new ActionBar(this);
    }
}
