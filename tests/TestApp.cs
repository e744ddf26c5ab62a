using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using RetroTools.Shared.Tests;

[assembly: AvaloniaTestApplication(typeof(TestApp))]

namespace RetroTools.Shared.Tests;

/// <summary>
/// The headless application the window tests run in, with the theme a host app would give.
/// </summary>
public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
