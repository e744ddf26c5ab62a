/*
 * Maps Atari colour bytes to Avalonia colours through two 256-entry tables, one for PAL and one
 * for NTSC. The tables are filled on first use: first with a grey fallback, then overwritten by
 * the embedded .pal assets when they exist. Lookups use the system passed in, or CurrentSystem
 * when none is given. Changing CurrentSystem raises PaletteChanged so listeners can redraw.
 * GetAllColors offers the even bytes as the selectable colours.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Avalonia;
using Avalonia.Media;
using Avalonia.Platform;
using RetroTools.Shared.Models;

namespace RetroTools.Shared.Services;

/// <summary>
/// Keeps one 256-entry colour table per TV system, and CurrentSystem picks which one GetColor
/// reads unless a system is given. Any byte is a valid index.
/// </summary>
public static class AtariPaletteService
{
    /// <summary>
    /// Raised only by the CurrentSystem setter when the value really changes; Initialize does not
    /// raise it.
    /// </summary>
    public static event Action? PaletteChanged;
    private static Avalonia.Media.Color[] _palPalette = new Avalonia.Media.Color[256];
    private static Avalonia.Media.Color[] _ntscPalette = new Avalonia.Media.Color[256];
    private static bool _isInitialized = false;
    private static TvSystem _currentSystem = TvSystem.PAL;
    public static TvSystem CurrentSystem 
    { 
        get => _currentSystem;
        set 
        {
            // Assigning the system that is already current does nothing, so listeners are not told
            // to redraw.
            if (_currentSystem != value)
            {
                _currentSystem = value;
                PaletteChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// Forwards the colour's byte value, so both overloads share one lookup path.
    /// </summary>
    public static Avalonia.Media.Color GetColor(AtariColor atariColor, TvSystem? system = null)
    {
        return GetColor(atariColor.Value, system);
    }

    public static Avalonia.Media.Color GetColor(byte val, TvSystem? system = null)
    {
        // The first lookup fills both tables, so callers need not call Initialize themselves.
        if (!_isInitialized) Initialize();
        // A null system means CurrentSystem, and any value other than PAL selects the NTSC table.
        // A byte index 0 to 255 always lies inside the 256-entry array.
        return ((system ?? CurrentSystem) == TvSystem.PAL ? _palPalette : _ntscPalette)[val];
    }

    public static void Initialize()
    {
        // Repeated calls return at once, so the asset files are read at most once.
        if (_isInitialized) return;

        // The grey fallback goes in first, so any entry the loader does not overwrite keeps a grey
        // value. This covers a missing file and a file that ends early.
        GenerateFallback(_palPalette);
        GenerateFallback(_ntscPalette);

        LoadPalette("avares://RetroTools.Shared/Assets/PAL.pal", _palPalette);
        LoadPalette("avares://RetroTools.Shared/Assets/NTSC.pal", _ntscPalette);

        _isInitialized = true;
    }

    private static void GenerateFallback(Avalonia.Media.Color[] palette)
    {
        for (int i = 0; i < 256; i++)
        {
            // Keeps the high nibble and drops the low one. For example, 0x5A gives 0x50, so entry
            // 0x5A becomes RGB (80, 80, 80).
            byte lum = (byte)(i & 0xF0);
            palette[i] = Avalonia.Media.Color.FromRgb(lum, lum, lum);
        }
    }

    /// <summary>
    /// Fills the table in order from 256 RGB triples. A missing asset leaves the table untouched.
    /// Any exception, such as running out of bytes, is swallowed, and the entries read before it
    /// are kept.
    /// </summary>
    private static void LoadPalette(string uriString, Avalonia.Media.Color[] palette)
    {
        try
        {
            var uri = new Uri(uriString);
            if (AssetLoader.Exists(uri))
            {
                using var stream = AssetLoader.Open(uri);
                using var reader = new BinaryReader(stream);
                // Only the first 768 bytes are read, and anything after them is ignored.
                for (int i = 0; i < 256; i++)
                {
                    // .pal format: R, G, B (256 entries = 768 bytes)
                    byte r = reader.ReadByte();
                    byte g = reader.ReadByte();
                    byte b = reader.ReadByte();
                    palette[i] = Avalonia.Media.Color.FromRgb(r, g, b);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    // UI Helpers
    public static List<AtariColor> GetAllColors()
    {
        // Fills the tables before handing out colours that callers will then look up.
        if (!_isInitialized) Initialize();
        // Return valid Atari colors only (128)
        var list = new List<AtariColor>();
        // A step of 2 gives 128 even bytes in ascending order: 0x00, 0x02, and so on up to 0xFE.
        for (int i = 0; i < 256; i += 2)
        {
            list.Add(new AtariColor((byte)i));
        }
        return list;
    }
}
