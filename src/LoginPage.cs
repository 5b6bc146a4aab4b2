/*
 * Shows one screen in two modes, chosen once in OnCreate from stored settings: email and password
 * login when a product id, email and registration mode are already saved, otherwise product id
 * entry for registration. In registration mode the typed product id must end in two hex digits
 * that match a running checksum of the rest, and the nested Checksum class computes it. On a valid
 * submit the activity returns the entries to its caller as intent extras with result code 2 and
 * finishes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Widget;   
using Android.Views;
using System;
using System.Globalization;

namespace WaterVision
{
    [Activity(Label = "LoginPage")]
    public class LoginPage : AppCompatActivity
    {
        /// <summary>
        /// Set in OnCreate before any click handler runs, then read by both the layout setup and
        /// the submit handler, so both stay in the same mode.
        /// </summary>
        bool Login;

        int ConvertPixelsToDp(float pixelValue)
        {
            // Truncates toward zero, so 1080 pixels at density 2.625 gives 411.
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Keeps a byte sum and a 16-bit rolling key; Clear resets both, so one instance can check
        /// several strings in turn.
        /// </summary>
        class Checksum
        {
            byte sum;
            ushort r;

            public Checksum()
            {
                Clear();
            }

            public void Clear()
            {
                sum = 0;
                r = 55665;
            }

            public void Add(byte value)
            {
                // Masks the input with the key's high byte, so the same byte adds a different
                // amount at each position.
                byte b = (byte)(value ^ (byte)(r >> 8));
                // Feeds the masked byte back into the key; the cast drops everything above 16
                // bits, so the key always stays in 0..65535.
                r = (ushort)((b + r) * 52845 + 22719);
                // Wraps modulo 256, matching the one-byte value parsed from the id's last two hex
                // digits.
                sum += b;
            }

            public void Add(string s)
            {
                // The cast keeps only the low eight bits of each UTF-16 char.
                foreach (char c in s)
                    Add((byte)c);
            }

            public byte Get()
            {
                return sum;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // All four conditions must hold; any empty or zero value sends the user to
            // registration.
            Login = Settings.UID != "??????????" && Settings.UID != "" && Settings.Email != "" && Settings.RegMode != 0;
            SetContentView(Resource.Layout.activity_login_page);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = Login ? "Water Vision Login" : "Water Vision Registration";
            SupportActionBar.SetLogo(Resource.Mipmap.myicon);

            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            int pixelX = displayMetrics.WidthPixels;
            int pixelY = displayMetrics.HeightPixels;

            var dX = ConvertPixelsToDp(pixelX);
            var dY = ConvertPixelsToDp(pixelY);

            var layout = FindViewById<LinearLayout>(Resource.Id.LinearLayout1);
            var layoutParams = layout.LayoutParameters;
            // A MatchParent width is negative and is left as is; with a fixed width of 1200 on a
            // 1080-pixel screen at density 2, the width becomes 1080 - 40 = 1040.
            if (layoutParams.Width > pixelX)
                layoutParams.Width = pixelX - (int)(20 * Resources.DisplayMetrics.Density);
            layout.LayoutParameters = layoutParams;

            if (Login)
            {
                FindViewById<TextView>(Resource.Id.LPmessage).Text = "Please login using the registered email and password.";
                FindViewById<TextView>(Resource.Id.EmailLabel).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.PidEntry).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.LPButton1).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.LPButton2).Visibility = ViewStates.Gone;
                FindViewById<Button>(Resource.Id.LPbutton).Text = "Login";
            }
            else
            {
                FindViewById<TextView>(Resource.Id.LPmessage).Text = "Welcome to the Water Vision app. Please enter your product id below and then select the \"Continue\" button. " +
                    "The product id can be found in the \"menu/general settings/wi-fi\" screen of the Water Vision touch colour display.";
                FindViewById<TextView>(Resource.Id.EmailLabel).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.EmailEntry).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.PasswordEntry).Visibility = ViewStates.Gone;
                // The "PID n: " prefix is exactly seven characters, which the click handlers below
                // strip off.
                FindViewById<Button>(Resource.Id.LPButton1).Text = "PID 1: " + Settings.UID1;
                FindViewById<Button>(Resource.Id.LPButton2).Text = "PID 2: " + Settings.UID2;
                if (Settings.UID1 == "")
                    FindViewById<TextView>(Resource.Id.LPButton1).Visibility = ViewStates.Gone;
                if (Settings.UID2 == "") 
                    FindViewById<TextView>(Resource.Id.LPButton2).Visibility = ViewStates.Gone;
                FindViewById<Button>(Resource.Id.LPbutton).Text = "Continue";
            }

            FindViewById<Button>(Resource.Id.LPButton1).Click += delegate
            {
                // Copies the saved id back into the entry box, for example "PID 1: AB12CD3456"
                // becomes "AB12CD3456".
                FindViewById<TextView>(Resource.Id.PidEntry).Text = FindViewById<Button>(Resource.Id.LPButton1).Text.Substring(7);
            };

            FindViewById<Button>(Resource.Id.LPButton2).Click += delegate
            {
                FindViewById<TextView>(Resource.Id.PidEntry).Text = FindViewById<Button>(Resource.Id.LPButton2).Text.Substring(7);
            };

            FindViewById<Button>(Resource.Id.LPbutton).Click += delegate
            {
                string email = FindViewById<TextView>(Resource.Id.EmailEntry).Text.Trim();
                string password = FindViewById<TextView>(Resource.Id.PasswordEntry).Text.Trim();
                string pid = FindViewById<TextView>(Resource.Id.PidEntry).Text.Trim();

                if (!Login)
                {
                    bool error = false;
                    byte check = 0;

                    Checksum checksum = new Checksum();
                    // Ids of five characters or fewer are rejected before any parsing.
                    if (pid.Length > 5)
                    {
                        // With "AB12CD3456" the last two characters "56" parse as hex to 0x56,
                        // which is the expected checksum.
                        var checks = pid.Substring(pid.Length - 2, 2);
                        try
                        {
                            check = byte.Parse(checks, System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                            error = true;
                        }
                        // Only the prefix before the two check digits, here "AB12CD34", goes into
                        // the checksum.
                        checks = pid.Substring(0, pid.Length - 2);
                        checksum.Add(checks);
                    }
                    else
                        error = true;
                    // A failed hex parse leaves check at 0 but also sets error, so it cannot match
                    // by chance.
                    if (error || checksum.Get() != check)
                    {
                        Toast.MakeText(this, "Invalid Product id!", ToastLength.Short).Show();
                        return;
                    }
                    // Only ids longer than ten characters are checked at index 8, the ninth
                    // character.
                    if (pid.Length > 10 && pid[8] == 's')
                        Settings.SubHost = "iots";
                    else
                        Settings.SubHost = "iot";
                }
                else if (email.Length < 5 || email.IndexOf("@") < 0 || email.IndexOf(".") < 0)
                {
                    Toast.MakeText(this, "Invalid email!", ToastLength.Short).Show();
                    return;
                }

                // The password is passed on untrimmed of nothing more than whitespace and is not
                // validated here; in registration mode the hidden email and password boxes are
                // still read.
                Intent returnIntent = new Intent(this, typeof(LoginPage));
                returnIntent.PutExtra("email", email);
                returnIntent.PutExtra("password", password);
                returnIntent.PutExtra("uid", pid);
                SetResult((Result)2, returnIntent);
                Finish();
            };
        }
    }
}
