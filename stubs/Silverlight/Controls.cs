// Stand-in for the Silverlight runtime (System.Windows.Controls): controls hold their values and
// raise their events; nothing is laid out or drawn.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UIElementCollection : IEnumerable<UIElement>
    {
        private readonly List<UIElement> items = new List<UIElement>();
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner) { this.owner = owner; }

        public int Count { get { return items.Count; } }
        /// <summary>
        /// Adding an element that already has a parent only moves VisualParent here, where
        /// Silverlight throws InvalidOperationException; Clear and Remove also leave each element's
        /// VisualParent set.
        /// </summary>
        public void Add(UIElement item) { item.VisualParent = owner; items.Add(item); }
        public void Clear() { items.Clear(); }
        public bool Contains(UIElement item) { return items.Contains(item); }
        public bool Remove(UIElement item) { return items.Remove(item); }
        public IEnumerator<UIElement> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Control : FrameworkElement
    {
        public Control() { IsEnabled = true; }
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Brush Foreground { get; set; }
        public bool IsEnabled { get; set; }
        /// <summary>
        /// Always returns true in this stub; Silverlight returns false when the control cannot take
        /// focus, for example when it is disabled.
        /// </summary>
        public bool Focus() { return true; }
    }

    public class ContentControl : Control
    {
        private object content;
        public object Content
        {
            get { return content; }
            set { content = value; if (value is UIElement) ((UIElement)value).VisualParent = this; }
        }
    }

    public class UserControl : Control
    {
        private UIElement content;
        public UIElement Content
        {
            get { return content; }
            set { content = value; if (value != null) value.VisualParent = this; }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void RaiseClick() { if (Click != null) Click(this, new RoutedEventArgs()); }
    }

    public class ScrollViewer : ContentControl
    {
        /// <summary>
        /// Empty in this stub: no offset is kept or applied, unlike Silverlight, which scrolls the
        /// content.
        /// </summary>
        public void ScrollToVerticalOffset(double offset) { }
    }

    public class TabItem : ContentControl { }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public Brush Background { get; set; }
        public UIElementCollection Children { get; private set; }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(typeof(double), 0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(typeof(double), 0.0);
        public static readonly DependencyProperty ZIndexProperty = new DependencyProperty(typeof(int), 0);
    }

    public class StackPanel : Panel { }

    public class RowDefinition { }
    public class ColumnDefinition { }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = new DependencyProperty(typeof(int), 0);
        public static readonly DependencyProperty ColumnProperty = new DependencyProperty(typeof(int), 0);
        public static readonly DependencyProperty RowSpanProperty = new DependencyProperty(typeof(int), 1);
        public static readonly DependencyProperty ColumnSpanProperty = new DependencyProperty(typeof(int), 1);

        public Grid() { RowDefinitions = new List<RowDefinition>(); ColumnDefinitions = new List<ColumnDefinition>(); }
        public List<RowDefinition> RowDefinitions { get; private set; }
        public List<ColumnDefinition> ColumnDefinitions { get; private set; }

        public static void SetRow(FrameworkElement element, int value) { element.SetValue(RowProperty, value); }
        public static void SetColumn(FrameworkElement element, int value) { element.SetValue(ColumnProperty, value); }
    }

    public class Border : FrameworkElement
    {
        private UIElement child;
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public UIElement Child
        {
            get { return child; }
            set { child = value; if (value != null) value.VisualParent = this; }
        }
    }

    public class TextBlock : FrameworkElement
    {
        private string text = "";
        public string Text { get { return text; } set { text = value ?? ""; } }
    }

    public class TextBox : Control
    {
        private string text = "";
        public string Text { get { return text; } set { text = value ?? ""; } }
        public TextWrapping TextWrapping { get; set; }
        public bool IsReadOnly { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class MediaElement : FrameworkElement
    {
        public MediaElement() { Volume = 0.5; }
        public Uri Source { get; set; }
        public TimeSpan Position { get; set; }
        public double Volume { get; set; }
        /// <summary>
        /// Play and Pause do nothing here, and no code in this class raises MediaEnded; Silverlight
        /// plays the media and raises MediaEnded when it finishes.
        /// </summary>
        public void Play() { }
        public void Pause() { }
        public void Stop() { Position = TimeSpan.Zero; }
        public event RoutedEventHandler MediaEnded;
    }

    /// <summary>
    /// The items of a list; removing or clearing the selected item clears the owner's selection.
    /// </summary>
    public class ItemCollection : IEnumerable<object>
    {
        private readonly List<object> items = new List<object>();
        private readonly ItemsControl owner;

        internal ItemCollection(ItemsControl owner) { this.owner = owner; }

        public int Count { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } }
        public int IndexOf(object item) { return items.IndexOf(item); }
        public bool Contains(object item) { return items.Contains(item); }

        public void Add(object item)
        {
            if (item is UIElement) ((UIElement)item).VisualParent = owner;
            items.Add(item);
        }

        public bool Remove(object item)
        {
            int index = items.IndexOf(item);
            if (index < 0)
                return false;
            items.RemoveAt(index);
            owner.OnItemRemoved(index);
            return true;
        }

        public void Clear()
        {
            items.Clear();
            owner.OnItemRemoved(-1);
        }

        public IEnumerator<object> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class ItemsControl : Control
    {
        public ItemsControl() { Items = new ItemCollection(this); }
        public ItemCollection Items { get; private set; }

        // index is the removed position, or -1 when all items went.
        internal virtual void OnItemRemoved(int index) { }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int index = value >= 0 && value < Items.Count ? value : -1;
                if (index == selectedIndex)
                    return;
                selectedIndex = index;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem { get { return selectedIndex >= 0 ? Items[selectedIndex] : null; } }

        public object SelectedValue
        {
            get { return SelectedItem; }
            set { SelectedIndex = Items.IndexOf(value); }
        }

        internal override void OnItemRemoved(int index)
        {
            if (index < 0 || index == selectedIndex)
                SelectedIndex = -1;
            else if (index < selectedIndex)
                selectedIndex--;
        }
    }

    public class ListBox : Selector { }
    public class ComboBox : Selector { }

    /// <summary>
    /// Holds its tabs as items and shows the selected one; the first tab is selected at first.
    /// </summary>
    public class TabControl : ItemsControl
    {
        private object selectedItem;
        public object SelectedItem
        {
            get { return selectedItem ?? (Items.Count > 0 ? Items[0] : null); }
            set { selectedItem = value; }
        }
    }
}
