/*
 * Checks the localization singleton. Languages load with their display names, switching raises
 * LanguageChanged and changes strings, and unknown codes and keys fall back.
 */
using System.Linq;
using Avalonia.Headless.XUnit;
using RetroTools.Shared.Services;
using Xunit;

namespace RetroTools.Shared.Tests;

public class LocalizationServiceTests
{
    [AvaloniaFact]
    public void LanguagesLoadSwitchAndFallBack()
    {
        var loc = LocalizationService.Instance;
        string? changedTo = null;
        void OnChanged(object? sender, string code) => changedTo = code;
        loc.LanguageChanged += OnChanged;
        try
        {
            loc.LoadLanguages();
            var names = loc.AvailableLanguages.ToDictionary(l => l.Code, l => l.Name);
            Assert.Equal("English", names["en-US"]);
            Assert.Equal("Polski", names["pl-PL"]);

            loc.SetLanguage("en-US");
            Assert.Equal("Cancel", loc["Cancel"]);
            loc.SetLanguage("pl-PL");
            Assert.Equal("pl-PL", changedTo);
            Assert.Equal("Anuluj", loc["Cancel"]);

            var first = loc.AvailableLanguages.First().Code;
            // Moving off the first language first means that landing on it after xx-XX proves the
            // fallback rather than an unchanged setting.
            loc.SetLanguage(names.Keys.First(code => code != first));
            loc.SetLanguage("xx-XX");
            Assert.Equal(first, loc.CurrentLanguage);
            // A missing key returns the key itself.
            Assert.Equal("No_Such_Key", loc["No_Such_Key"]);
        }
        finally
        {
            // The instance is shared by every test, so the handler is removed and en-US restored.
            loc.LanguageChanged -= OnChanged;
            loc.SetLanguage("en-US");
        }
    }
}
