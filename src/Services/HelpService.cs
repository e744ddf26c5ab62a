/*
 * Finds the help markdown file for a name, preferring a version in the current language, and loads
 * its text. It also opens the help window for a given owner.
 */
using System;
using System.IO;
using RetroTools.Shared.Views;

namespace RetroTools.Shared.Services;

public static class HelpService
{
    /// <summary>
    /// Searches the Assets/Help folder on disk under the application base directory, not the
    /// embedded assets. For example, "Editor" with language "de-DE" tries Editor.de-DE.md, then
    /// Editor.md, and returns an empty string if neither exists.
    /// </summary>
    public static string GetHelpFilePath(string baseFileName)
    {
        string currentLang = LocalizationService.Instance.CurrentLanguage;
        string assetsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Help");
        
        // Try localized first: YourTool.en-US.md if not found, YourTool.md
        string localizedFile = Path.Combine(assetsPath, $"{baseFileName}.{currentLang}.md");
        if (File.Exists(localizedFile)) return localizedFile;

        string defaultFile = Path.Combine(assetsPath, $"{baseFileName}.md");
        if (File.Exists(defaultFile)) return defaultFile;

        return string.Empty;
    }

    public static string LoadHelpContent(string baseFileName)
    {
        string path = GetHelpFilePath(baseFileName);
        // A missing file gives the localized "Help_NotFound" text instead of an error.
        if (string.IsNullOrEmpty(path)) return LocalizationService.Instance["Help_NotFound"] ?? "Help file not found.";
        
        try
        {
            return File.ReadAllText(path);
        }
        catch (Exception ex)
        {
            // Read failures come back as display text, so callers always get a string to show.
            return $"Error loading help: {ex.Message}";
        }
    }

    public static void ShowHelp(Avalonia.Controls.Window owner, string baseFileName)
    {
        HelpWindow.ShowHelp(owner, baseFileName);
    }
}
