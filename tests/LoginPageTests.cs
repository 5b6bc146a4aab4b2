/*
 * Drives LoginPage as a user would: Start writes Settings and the display, clears Toast.Latest and
 * runs OnCreate, and then Enter sets a view's text and Tap fires a button's Click, each finding
 * its view by Resource.Id. Tests then check what the page left behind: the result code and extras,
 * IsFinishing, Settings.SubHost, the last toast, the title, visibility or the layout width. Every
 * test begins with Start, as those values are static.
 */
using Android.App;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using WaterVision;
using Xunit;

// One class, as the tests share Settings, the display and the toast.
public class LoginPageTests
{
    /// <summary>
    /// The defaults match the initial Settings values and the stub display, so a bare Start() opens
    /// in registration mode; SubHost and UID2 keep whatever value they had.
    /// </summary>
    static LoginPage Start(string uid = "??????????", string email = "", int regMode = 0, string uid1 = "", int widthPixels = 1080, float density = 3)
    {
        (Settings.UID, Settings.Email, Settings.RegMode, Settings.UID1) = (uid, email, regMode, uid1);
        (Resources.System.DisplayMetrics.WidthPixels, Resources.System.DisplayMetrics.Density) = (widthPixels, density);
        Toast.Latest = null;
        var page = new LoginPage();
        page.PerformCreate(null);
        return page;
    }

    static void Enter(LoginPage page, int id, string text) => page.FindViewById<TextView>(id).Text = text;

    static void Tap(LoginPage page, int id) => page.FindViewById<Button>(id).PerformClick();

    [Theory]
    [InlineData("WV123456s1286", "iots")]
    [InlineData("WV123456x12A6", "iot")]
    [InlineData("WV2024C7", "iot")]
    public void RegisterPicksTheSubHost(string pid, string subHost)
    {
        var page = Start();
        // Start leaves SubHost alone, so setting a stale value shows that registering overwrites
        // it.
        Settings.SubHost = "stale";
        Enter(page, Resource.Id.PidEntry, pid);
        Tap(page, Resource.Id.LPbutton);
        Assert.Equal((Result)2, page.ResultCode);
        Assert.Equal(pid, page.ResultData.GetStringExtra("uid"));
        Assert.True(page.IsFinishing);
        Assert.Equal(subHost, Settings.SubHost);
    }

    [Theory]
    [InlineData("WV2024C8")]
    [InlineData("WV219")]
    [InlineData("WV2024ZZ")]
    public void RefusedIdsKeepTheScreen(string pid)
    {
        // In registration mode each of these ids is refused with a toast, and the page stays open.
        var page = Start();
        Enter(page, Resource.Id.PidEntry, pid);
        Tap(page, Resource.Id.LPbutton);
        Assert.Equal("Invalid Product id!", Toast.Latest);
        Assert.False(page.IsFinishing);
    }

    [Fact]
    public void SavedIdFillsTheEntry()
    {
        // LPButton1 offers UID1: tapping it copies the value into PidEntry and hides LPButton2.
        var page = Start(uid1: "WV2024C7");
        Tap(page, Resource.Id.LPButton1);
        Assert.Equal("WV2024C7", page.FindViewById<TextView>(Resource.Id.PidEntry).Text);
        Assert.Equal(ViewStates.Gone, page.FindViewById<Button>(Resource.Id.LPButton2).Visibility);
    }

    [Fact]
    public void LoginReturnsTheTrimmedEntries()
    {
        // Login mode needs a real UID, an email and RegMode 1, as in ModeFollowsSettings; the
        // extras drop the spaces around each entry.
        var page = Start("WV2024C7", "me@x.io", 1);
        Enter(page, Resource.Id.EmailEntry, " me@x.io ");
        Enter(page, Resource.Id.PasswordEntry, " secret ");
        Tap(page, Resource.Id.LPbutton);
        Assert.Equal((Result)2, page.ResultCode);
        Assert.Equal("me@x.io", page.ResultData.GetStringExtra("email"));
        Assert.Equal("secret", page.ResultData.GetStringExtra("password"));
    }

    [Theory]
    [InlineData("a@b.")]
    [InlineData("me.x.io")]
    public void RefusedEmailsKeepTheScreen(string email)
    {
        var page = Start("WV2024C7", "me@x.io", 1);
        Enter(page, Resource.Id.EmailEntry, email);
        Tap(page, Resource.Id.LPbutton);
        Assert.Equal("Invalid email!", Toast.Latest);
        Assert.False(page.IsFinishing);
    }

    [Theory]
    [InlineData("??????????", "me@x.io", 1, false)]
    [InlineData("", "me@x.io", 1, false)]
    [InlineData("WV2024C7", "", 1, false)]
    [InlineData("WV2024C7", "me@x.io", 0, false)]
    [InlineData("WV2024C7", "me@x.io", 1, true)]
    public void ModeFollowsSettings(string uid, string email, int regMode, bool login)
    {
        // Only the last row opens in login mode; a question-mark or empty UID, an empty email or
        // RegMode 0 keeps registration, which hides the email label and entry and keeps PidEntry.
        var page = Start(uid, email, regMode);
        Assert.EndsWith(login ? "Login" : "Registration", page.SupportActionBar.Title);
        Assert.Equal(login, page.FindViewById<TextView>(Resource.Id.PidEntry).Visibility == ViewStates.Gone);
        foreach (var id in new[] { Resource.Id.EmailLabel, Resource.Id.EmailEntry })
            Assert.Equal(!login, page.FindViewById<TextView>(id).Visibility == ViewStates.Gone);
    }

    [Theory]
    [InlineData(300, 1, 280)]
    [InlineData(1080, 2, 800)]
    public void LayoutFitsTheDisplay(int widthPixels, float density, int width)
    {
        // The expected width is 280 pixels for a 300-pixel display at density 1, and 800 for 1080
        // pixels at density 2.
        var page = Start(widthPixels: widthPixels, density: density);
        Assert.Equal(width, page.FindViewById<LinearLayout>(Resource.Id.LinearLayout1).LayoutParameters.Width);
    }
}
