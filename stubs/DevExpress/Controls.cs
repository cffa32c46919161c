// Stands in for DevExpress WPF, which no registry here serves: the windows, bars, editors and ribbon
// types that BimManager's XAML names. They draw nothing beyond what their WPF base classes draw.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "DevExpress.Xpf.Ribbon")]

namespace DevExpress.Xpf.Core
{
    public class ThemedWindow : Window { }
}

namespace DevExpress.Xpf.Bars
{
    public class BarManager : ContentControl
    {
        public ObservableCollection<BarItem> Items { get; } = new();
    }

    public abstract class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarItem));
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(BarItem));

        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        /// <summary>
        /// Content and Command are only stored in this stub. Nothing draws or clicks the item, so
        /// Command never runs, whereas a DevExpress bar item runs its Command when clicked.
        /// </summary>
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    }

    public class BarButtonItem : BarItem { }

    public class BarSubItem : BarItem { }

    public class BarEditItem : BarItem
    {
        public object EditSettings { get; set; }
    }

    public class ToolBarControl : Control { }
}

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEditSettings : FrameworkContentElement { }
}

namespace DevExpress.Xpf.Ribbon
{
    public class RibbonControl : Control
    {
        public ObservableCollection<object> ToolbarItems { get; } = new();

        public object ApplicationMenu { get; set; }
    }

    public class BackstageViewControl : Control
    {
        public ObservableCollection<object> Items { get; } = new();
    }

    public class BackstageButtonItem : FrameworkContentElement { }
}
