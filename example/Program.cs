// Plays Android's part on a console: starts LoginPage, then types into and taps its views from input.
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using WaterVision;

// Each argument is Name=Value and sets the Settings property of that name, or else the
// DisplayMetrics one; for example RegMode=1 or Density=2, with the text converted to the
// property's type.
var display = Resources.System.DisplayMetrics;
foreach (var argument in args)
{
    var pair = argument.Split('=', 2);
    var property = typeof(Settings).GetProperty(pair[0]) ?? display.GetType().GetProperty(pair[0]);
    // For a static Settings property, SetValue ignores the display object passed as its target.
    property.SetValue(display, Convert.ChangeType(pair[1], property.PropertyType));
}

var page = new LoginPage();
page.PerformCreate(null);
string IdName(View view) => typeof(Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == view.Id)?.Name;
// This query is lazy and runs again on each use, so the next command sees any view that a tap hid
// or showed.
var shown = page.Views.Where(view => IdName(view) != null && view.Visibility == ViewStates.Visible);

Console.WriteLine("Title: " + page.SupportActionBar.Title);
foreach (var view in shown)
    Console.WriteLine(IdName(view) + (view is TextView text ? ": " + text.Text : "")
        + (view is LinearLayout ? ": width " + view.LayoutParameters.Width + " px" : ""));

string line;
// A line holding only an id taps that view; an id, a space and some text set that view's text.
while (!page.IsFinishing && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', 2);
    var view = shown.FirstOrDefault(view => IdName(view) == words[0]);
    if (view == null)
        Console.WriteLine(words[0] + " is not a visible view");
    else if (words.Length == 1)
        view.PerformClick();
    else if (view is TextView text)
        text.Text = words[1];
}

if (page.IsFinishing)
    Console.WriteLine($"Result {(int)page.ResultCode}: " + string.Join(", ", new[] { "email", "password", "uid" }
        .Select(extra => $"{extra} \"{page.ResultData.GetStringExtra(extra)}\"")) + $"; SubHost \"{Settings.SubHost}\"");
