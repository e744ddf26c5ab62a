/*
 * Shows a help markdown document in a window. ShowHelp creates the window, loads the text through
 * HelpService and opens it as a dialog of the owner. LoadHelp points relative image links at the
 * entry assembly's embedded assets. Any failure replaces the viewer with an error text.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using RetroTools.Shared.Services;
using LiveMarkdown.Avalonia;

namespace RetroTools.Shared.Views;

public partial class HelpWindow : Window
{
    public HelpWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public void LoadHelp(string baseFileName)
    {
        try
        {
            string content = HelpService.LoadHelpContent(baseFileName);
            
            // Determine assets path
            string assemblyName = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "GRIXEL";
            content = content.Replace("](Assets/Image/", $"](avares://{assemblyName}/Assets/Image/");
            
            var viewer = this.FindControl<MarkdownRenderer>("MarkdownViewer");
            // If the control is not found, the content is dropped without an error.
            if (viewer != null)
            {
                var builder = new ObservableStringBuilder();
                builder.Append(content);
                viewer.MarkdownBuilder = builder;
            }
        }
        catch (Exception ex)
        {
            var errorText = this.FindControl<TextBlock>("ErrorText");
            var viewer = this.FindControl<MarkdownRenderer>("MarkdownViewer");
            if (errorText != null)
            {
                // Shows the message and stack trace in place of the help text, and the next lines
                // hide the viewer.
                errorText.Text = $"CRASH in LoadHelp:\n{ex.Message}\n\n{ex.StackTrace}";
                errorText.IsVisible = true;
            }
            if (viewer != null) viewer.IsVisible = false;
        }
    }

    private void CloseClick(object sender, RoutedEventArgs e) => Close();

    public static void ShowHelp(Window owner, string baseFileName)
    {
        var win = new HelpWindow();
        win.LoadHelp(baseFileName);
        // ShowDialog is not awaited, so ShowHelp returns as soon as the window opens.
        win.ShowDialog(owner);
    }
}
