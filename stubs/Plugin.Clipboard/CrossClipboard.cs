// Stand-in for the Xam.Plugins.Clipboard package, which is not served here. The phone's clipboard
// is a device: this one prints what it is given.
using System;

namespace Plugin.Clipboard
{
    public static class CrossClipboard
    {
        public static ClipboardImplementation Current { get; } = new ClipboardImplementation();
    }

    public class ClipboardImplementation
    {
        public void SetText(string text)
        {
            Console.WriteLine("clipboard: " + text);
        }
    }
}
