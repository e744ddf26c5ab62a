/*
 * Fills the language and TV-system boxes from the services and passes each new choice back to
 * them. Opens the colour picker in one-colour and two-colour modes, starting from the last colours
 * picked. Each result is shown both in a text block and on the console.
 */
using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using RetroTools.Shared.Models;
using RetroTools.Shared.Services;
using RetroTools.Shared.Views;

namespace RetroTools.Example;

/// <summary>
/// Does the host's part: chooses language and TV system, opens each dialog and shows what the
/// picker gives back.
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// Starting colours for the next picker. They change only when a picker returns a value, so
    /// cancelling keeps the earlier choice.
    /// </summary>
    private AtariColor _primary = new(0x34);
    private AtariColor? _secondary = new(0x1A);

    public MainWindow()
    {
        AvaloniaXamlLoader.Load(this);
        var languages = this.FindControl<ComboBox>("Languages")!;
        languages.ItemsSource = LocalizationService.Instance.AvailableLanguages.ToList();
        languages.SelectedIndex = 0;
        var systems = this.FindControl<ComboBox>("Systems")!;
        systems.ItemsSource = Enum.GetValues<TvSystem>();
        // Selecting the current system keeps the box in step with the static palette setting.
        systems.SelectedItem = AtariPaletteService.CurrentSystem;
    }

    private void LanguageChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (((ComboBox)sender!).SelectedItem is LanguageInfo language)
            LocalizationService.Instance.SetLanguage(language.Code);
    }

    private void SystemChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (((ComboBox)sender!).SelectedItem is TvSystem system)
            AtariPaletteService.CurrentSystem = system;
    }

    private async void PickColourClick(object? sender, RoutedEventArgs e)
    {
        var result = await new ColorPickerWindow(_primary, AtariPaletteService.CurrentSystem).ShowDialog<object?>(this);
        if (result is AtariColor color) _primary = color;
        ShowResult(result);
    }

    private async void PickTwoColoursClick(object? sender, RoutedEventArgs e)
    {
        var picker = new ColorPickerWindow(_primary, AtariPaletteService.CurrentSystem, _secondary, "Ink", "Paper");
        var result = await picker.ShowDialog<object?>(this);
        // The two-colour picker returns a (primary, secondary) tuple, and both fields are replaced
        // together.
        if (result is ValueTuple<AtariColor, AtariColor?> pair) (_primary, _secondary) = pair;
        ShowResult(result);
    }

    private void ShowResult(object? result)
    {
        // X2 gives two uppercase hex digits, so 0x1A shows as 1A. A null secondary interpolates as
        // nothing, and any other result, including the null from a cancel, reads Cancelled.
        string text = result switch
        {
            AtariColor color => $"Picked {color.Value:X2}",
            ValueTuple<AtariColor, AtariColor?> pair => $"Picked {pair.Item1.Value:X2} and {pair.Item2?.Value:X2}",
            _ => "Cancelled",
        };
        this.FindControl<TextBlock>("Result")!.Text = text;
        Console.WriteLine(text);
    }

    private void HelpClick(object? sender, RoutedEventArgs e) => HelpService.ShowHelp(this, "Example");

    private void AboutClick(object? sender, RoutedEventArgs e) => AboutWindow.ShowAbout(this);
}
