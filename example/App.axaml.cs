/*
 * Sets up localization, then gives a classic desktop lifetime its main window.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using RetroTools.Shared.Services;

namespace RetroTools.Example;

public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        // MainWindow's constructor fills its language box from AvailableLanguages, so the
        // languages are loaded before the window is made.
        LocalizationService.Instance.LoadLanguages();
        LocalizationService.Instance.SetLanguage("en-US");
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            desktop.MainWindow = new MainWindow();
        base.OnFrameworkInitializationCompleted();
    }
}
