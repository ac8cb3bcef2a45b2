// The Resource class that Android's build makes from Resources/, holding the ids that MainActivity
// reads. The values are the ones Debian's aapt gives these resources:
// aapt package -m -M Properties/AndroidManifest.xml -S <Resources with lower-case file names>
//     -I /usr/share/android-framework-res/framework-res.apk -J <out>

namespace QuaviNix.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            // aapt resource value: 0x7F030000
            public const int Tabbar = 2130903040;

            // aapt resource value: 0x7F030001
            public const int Toolbar = 2130903041;
        }
    }
}
