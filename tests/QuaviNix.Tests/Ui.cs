using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    /// <summary>
    /// What a user does on a page and reads from it, as a renderer would pass it on. Called on
    /// the main thread.
    /// </summary>
    public static class Ui
    {
        public static T Find<T>(this Element root, Func<T, bool> match = null) where T : Element =>
            root.Descendants().OfType<T>().Single(element => match == null || match(element));

        /// <summary>
        /// The button with that text that is on screen.
        /// </summary>
        public static Button Button(this Element root, string text) => root.Find<Button>(button => button.Text == text && button.Shown());

        /// <summary>
        /// Whether the element and all that hold it are visible.
        /// </summary>
        public static bool Shown(this Element element) =>
            !(element is VisualElement visual) || visual.IsVisible && (element.Parent == null || element.Parent.Shown());

        public static void Tap(this Button button)
        {
            Assert.True(button.IsEnabled, button.Text + " is disabled");
            button.SendClicked();
        }

        public static void Tap(this Page page, string toolbarText)
        {
            var item = page.ToolbarItems.Single(toolbarItem => toolbarItem.Text == toolbarText);
            Assert.True(item.IsEnabled, toolbarText + " is disabled");
            ((IMenuItemController)item).Activate();
        }

        public static bool CanTap(this Page page, string toolbarText) => page.ToolbarItems.Single(item => item.Text == toolbarText).IsEnabled;

        /// <summary>
        /// A tap on a view that carries a tap recognizer.
        /// </summary>
        public static void Tap(this View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(view);

        public static void Type(this InputView input, string text)
        {
            ((IVisualElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            input.Text = text;
        }

        public static IEnumerable<Cell> Cells(this ListView list) =>
            Enumerable.Range(0, list.TemplatedItems.Count).Select(i => list.TemplatedItems[i]);

        public static void Shows(this string shown, string expected) =>
            Assert.True(shown.Contains(expected), "expected «" + expected + "» in «" + shown + "»");

        /// <summary>
        /// Every text the element shows, in order.
        /// </summary>
        public static string Text(this Element root) =>
            string.Join(" | ", InOrder(root).OfType<Label>().Where(label => label.Shown())
                .Select(label => label.Text ?? label.FormattedText?.ToString()).Where(text => !string.IsNullOrEmpty(text)));

        public static IEnumerable<Element> InOrder(this Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(InOrder));
    }
}
