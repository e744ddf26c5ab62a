/*
 * Holds one dictionary of strings per language, loaded from JSON assets and keyed by file name. A
 * single shared instance serves lookups through its indexer. LoadLanguages must run before
 * SetLanguage can switch to anything; until then lookups return their keys. SetLanguage notifies
 * bindings and LanguageChanged listeners.
 */
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Platform;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace RetroTools.Shared.Services;

/// <summary>
/// Pairs a language code such as "en-US" with its display name.
/// </summary>
public record LanguageInfo(string Code, string Name);

public class LocalizationService : INotifyPropertyChanged
{
    private static LocalizationService? _instance;
    /// <summary>
    /// Created on first access and shared by every caller afterwards.
    /// </summary>
    public static LocalizationService Instance => _instance ??= new LocalizationService();

    /// <summary>
    /// The outer key is the language code and the inner dictionary maps string keys to text.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> _languages = new();
    /// <summary>
    /// Starts as en-US even before any language is loaded.
    /// </summary>
    private string _currentLanguage = "en-US";

    public string CurrentLanguage => _currentLanguage;
    /// <summary>
    /// Each loaded file must contain "Language_Name". Without it, the dictionary indexer throws
    /// when this sequence is enumerated.
    /// </summary>
    public IEnumerable<LanguageInfo> AvailableLanguages => _languages.Select(l => new LanguageInfo(l.Key, l.Value["Language_Name"]));

    public void LoadLanguages()
    {
        // Lists everything in the embedded Languages folder; files not ending in .json are
        // skipped.
        var assets = AssetLoader.GetAssets(new Uri("avares://RetroTools.Shared/Assets/Languages/"), null);
        foreach (var asset in assets)
        {
            if (asset.AbsolutePath.EndsWith(".json"))
            {
                using var stream = AssetLoader.Open(asset);
                using var reader = new StreamReader(stream);
                var json = reader.ReadToEnd();
                // Each file must be a flat JSON object of string values. Malformed JSON throws
                // here and stops the rest of the loading.
                var data = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
                if (data != null)
                {
                    // Extract Code from filename (e.g. en-US.json -> en-US)
                    var code = Path.GetFileNameWithoutExtension(asset.AbsolutePath);
                    // A second file with the same code replaces the earlier one.
                    _languages[code] = data;
                }
            }
        }
    }

    public void SetLanguage(string langCode)
    {
        if (_languages.TryGetValue(langCode, out var dict))
        {
            _currentLanguage = langCode;
            OnPropertyChanged(nameof(CurrentLanguage));
            // An empty property name tells bindings that every property changed. This refreshes
            // indexer bindings such as Localization[key].
            OnPropertyChanged(string.Empty); // Notify all properties changed
            LanguageChanged?.Invoke(this, _currentLanguage);
        }
        else
        {
            // Fallback to first available or hardcoded English
            var first = _languages.Keys.FirstOrDefault();
            // An unknown code falls back to the first loaded language, which always exists in the
            // dictionary, so the recursion ends after one call. With nothing loaded, nothing
            // happens.
            if (first != null) SetLanguage(first);
        }
    }

    public string? this[string key]
    {
        get
        {
            // Returns the key itself when the language or key is missing, so untranslated keys
            // appear as raw text.
            if (_languages.TryGetValue(_currentLanguage, out var dict) && dict.TryGetValue(key, out var value))
                return value;
            return key; // Fallback to key if not found
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// Carries the new language code.
    /// </summary>
    public event EventHandler<string>? LanguageChanged;
    protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
