/*
 * Checks that a language-specific help file wins over the plain one. A missing topic gives an
 * empty path and the localized not-found text. HelpWindow rewrites relative image links to avares
 * URIs under the entry assembly.
 */
using System;
using System.IO;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using LiveMarkdown.Avalonia;
using RetroTools.Shared.Services;
using RetroTools.Shared.Views;
using Xunit;

namespace RetroTools.Shared.Tests;

public class HelpServiceTests
{
    [AvaloniaFact]
    public void HelpLookupPrefersLanguageThenDefaultAndWindowRewritesImageLinks()
    {
        // The help files are written under Assets/Help in the output folder and deleted again in
        // finally.
        var dir = Path.Combine(AppContext.BaseDirectory, "Assets", "Help");
        Directory.CreateDirectory(dir);
        var plain = Path.Combine(dir, "TestHelp.md");
        var polish = Path.Combine(dir, "TestHelp.pl-PL.md");
        File.WriteAllText(plain, "# Help\n![pic](Assets/Image/pic.png)");
        File.WriteAllText(polish, "# Pomoc");
        var loc = LocalizationService.Instance;
        loc.LoadLanguages();
        try
        {
            loc.SetLanguage("en-US");
            // With en-US there is no TestHelp.en-US.md, so the plain file is chosen.
            Assert.Equal(plain, HelpService.GetHelpFilePath("TestHelp"));
            Assert.Equal(string.Empty, HelpService.GetHelpFilePath("NoSuchHelp"));
            Assert.Equal(loc["Help_NotFound"], HelpService.LoadHelpContent("NoSuchHelp"));

            var window = new HelpWindow();
            window.LoadHelp("TestHelp");
            var entry = Assembly.GetEntryAssembly()!.GetName().Name;
            var shown = window.FindControl<MarkdownRenderer>("MarkdownViewer")!.MarkdownBuilder!.ToString();
            Assert.Contains($"](avares://{entry}/Assets/Image/pic.png)", shown);
            Assert.False(window.FindControl<TextBlock>("ErrorText")!.IsVisible);

            // With pl-PL, the TestHelp.pl-PL.md file is chosen over the plain one.
            loc.SetLanguage("pl-PL");
            Assert.Equal(polish, HelpService.GetHelpFilePath("TestHelp"));
        }
        finally
        {
            // The language is shared state, so en-US is restored for later tests.
            loc.SetLanguage("en-US");
            File.Delete(plain);
            File.Delete(polish);
        }
    }
}
