// Stand-in for the Xam.Plugin.Share package, which is not served here. The phone's share sheet is
// a device: this one prints what it is given.
using System;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation
    {
        public void Share(ShareMessage message)
        {
            Console.WriteLine("share: " + message.Title + " " + (message.Url ?? message.Text));
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }
    }
}
