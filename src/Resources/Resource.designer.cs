// Ids from aapt's R: aapt package -m -J r -M src/Properties/AndroidManifest.xml -S src/Resources
//     -I /usr/share/android-framework-res/framework-res.apk --ignore-assets '*.cs'

namespace WaterVision
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int EmailEntry = 0x7f040004;
            public const int EmailLabel = 0x7f040003;
            public const int LPButton1 = 0x7f040007;
            public const int LPButton2 = 0x7f040008;
            public const int LPbutton = 0x7f040009;
            public const int LPmessage = 0x7f040002;
            public const int LinearLayout1 = 0x7f040001;
            public const int PasswordEntry = 0x7f040005;
            public const int PidEntry = 0x7f040006;
            public const int toolbar = 0x7f040000;
        }

        public partial class Layout
        {
            public const int activity_login_page = 0x7f030000;
        }

        public partial class Mipmap
        {
            public const int myicon = 0x7f020000;
        }
    }
}
