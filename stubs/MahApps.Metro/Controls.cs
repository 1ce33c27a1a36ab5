// Stand-in for the MahApps.Metro library, which NuGet does not serve on this build machine. It
// holds only what OTA Packager's XAML and code use: a plain window and a plain progress bar,
// without the Metro look.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }

    public class MetroProgressBar : ProgressBar
    {
    }
}
