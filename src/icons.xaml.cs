using System.Windows;
using System.Windows.Controls;

/// <summary>
/// icons 的交互逻辑
/// </summary>
public class resources_icons_xaml : ResourceDictionary
{
}
