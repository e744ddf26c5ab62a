/*
 * Checks that a shown About window reports the entry assembly's name and version and a non-empty
 * build date.
 */
using System.Reflection;
using Avalonia.Headless.XUnit;
using RetroTools.Shared.Views;
using Xunit;

namespace RetroTools.Shared.Tests;

public class AboutWindowTests
{
    [AvaloniaFact]
    public void AboutWindowShowsEntryAssemblyNameVersionAndBuildDate()
    {
        // Expected values are read from the entry assembly at run time, so the check holds under
        // any host.
        var entry = Assembly.GetEntryAssembly()!.GetName();
        var window = new AboutWindow();
        window.Show();

        Assert.Equal(entry.Name, window.ModuleName);
        Assert.Equal(entry.Version!.ToString(), window.ModuleVersion);
        Assert.False(string.IsNullOrEmpty(window.ModuleBuildDate));
        window.Close();
    }
}
