/*
 * Backs the colour picker dialog. It builds 128 colour tiles and tracks a primary colour and an
 * optional secondary colour. It also shows the colour formed by combining both with a bitwise OR.
 * All brushes use the TV system fixed at construction rather than CurrentSystem. Dual mode depends
 * on whether a secondary colour exists. Confirm closes the window with one colour or a pair, and
 * Cancel closes it with null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;
using RetroTools.Shared.Models;
using RetroTools.Shared.Services;

namespace RetroTools.Shared.ViewModels;

/// <summary>
/// One palette tile. Its brush, hex text and contrasting text brush are computed once, and its
/// commands pass its own colour to the picker's callbacks.
/// </summary>
public class ColorItemViewModel
{
    public AtariColor Color { get; }
    public IBrush Brush { get; }
    public string HexCode { get; }
    public IBrush TextBrush { get; }
    public ICommand SetPrimaryCommand { get; }
    public ICommand SetSecondaryCommand { get; }

    public ColorItemViewModel(AtariColor color, TvSystem system, Action<AtariColor> setPrimary, Action<AtariColor> setSecondary)
    {
        Color = color;
        // The brush comes from the picker's TV system and does not follow a CurrentSystem change.
        var c = AtariPaletteService.GetColor(color, system);
        Brush = new SolidColorBrush(c);
        // Two uppercase hex digits, so 0x56 becomes "56".
        HexCode = color.Value.ToString("X2");
        
        // Each lambda captures this tile's colour, so the commands need no parameter from the
        // view.
        SetPrimaryCommand = new RelayCommand(() => setPrimary(color));
        SetSecondaryCommand = new RelayCommand(() => setSecondary(color));

        // Luminance check
        double luminance = (0.299 * c.R + 0.587 * c.G + 0.114 * c.B);
        TextBrush = luminance > 128 ? Brushes.Black : Brushes.White;
    }
}

public class ColorPickerViewModel : ViewModelBase
{
    private readonly Avalonia.Controls.Window _window;
    /// <summary>
    /// Fixed for the picker's lifetime, so tiles and previews never follow CurrentSystem.
    /// </summary>
    private readonly TvSystem _system;
    private AtariColor _selectedColor;
    private AtariColor? _secondaryColor;

    /// <summary>
    /// The brush, hex and mixed properties are computed getters with no storage of their own. The
    /// setter therefore raises a change for each one that depends on the primary colour.
    /// </summary>
    public AtariColor SelectedColor 
    {
        get => _selectedColor;
        set 
        {
            if (!EqualityComparer<AtariColor>.Default.Equals(_selectedColor, value))
            {
                _selectedColor = value;
                OnPropertyChanged(nameof(SelectedColor));
                OnPropertyChanged(nameof(SelectedBrush));
                OnPropertyChanged(nameof(SelectedHex));
                OnPropertyChanged(nameof(SelectedTextBrush));
                OnPropertyChanged(nameof(MixedBrush));
                OnPropertyChanged(nameof(MixedTextBrush));
                OnPropertyChanged(nameof(MixedHex));
            }
        }
    }

    /// <summary>
    /// A change here can also switch dual mode on or off, so IsDualMode and the mixed values are
    /// notified as well.
    /// </summary>
    public AtariColor? SecondaryColor 
    {
        get => _secondaryColor;
        set 
        {
            if (!EqualityComparer<AtariColor?>.Default.Equals(_secondaryColor, value))
            {
                _secondaryColor = value;
                OnPropertyChanged(nameof(SecondaryColor));
                OnPropertyChanged(nameof(SecondaryBrush));
                OnPropertyChanged(nameof(SecondaryTextBrush));
                OnPropertyChanged(nameof(SecondaryHex));
                OnPropertyChanged(nameof(IsDualMode));
                OnPropertyChanged(nameof(MixedBrush));
                OnPropertyChanged(nameof(MixedTextBrush));
                OnPropertyChanged(nameof(MixedHex));
            }
        }
    }

    public bool IsDualMode => SecondaryColor != null;

    /// <summary>
    /// Builds a new brush on every read.
    /// </summary>
    public IBrush SelectedBrush => new SolidColorBrush(AtariPaletteService.GetColor(SelectedColor, _system));
    public string SelectedHex => SelectedColor.Value.ToString("X2");
    public IBrush SelectedTextBrush => GetTextBrush(SelectedColor);

    public IBrush SecondaryBrush => SecondaryColor.HasValue 
        ? new SolidColorBrush(AtariPaletteService.GetColor(SecondaryColor.Value, _system)) 
        : Brushes.Transparent;
    /// <summary>
    /// The first Value unwraps the nullable and the second reads the colour's byte.
    /// </summary>
    public string SecondaryHex => SecondaryColor.HasValue ? SecondaryColor.Value.Value.ToString("X2") : "";
    public IBrush SecondaryTextBrush => SecondaryColor.HasValue ? GetTextBrush(SecondaryColor.Value) : Brushes.Transparent;

    /// <summary>
    /// Mixes the colours by bitwise OR of the two bytes; for example, 0x12 and 0x44 give 0x56. The
    /// result is Transparent when there is no secondary colour.
    /// </summary>
    public IBrush MixedBrush => !SecondaryColor.HasValue 
        ? Brushes.Transparent 
        : new SolidColorBrush(AtariPaletteService.GetColor(new AtariColor((byte)(SelectedColor.Value | SecondaryColor.Value.Value)), _system));
    
    public string MixedHex => !SecondaryColor.HasValue 
        ? "" 
        : (SelectedColor.Value | SecondaryColor.Value.Value).ToString("X2");
    
    public IBrush MixedTextBrush => !SecondaryColor.HasValue 
        ? Brushes.Transparent 
        : GetTextBrush(new AtariColor((byte)(SelectedColor.Value | SecondaryColor.Value.Value)));

    /// <summary>
    /// Uses the same luminance rule and 128 threshold as the tiles, but with the picker's system.
    /// </summary>
    private IBrush GetTextBrush(AtariColor color)
    {
        var c = AtariPaletteService.GetColor(color, _system);
        double luminance = (0.299 * c.R + 0.587 * c.G + 0.114 * c.B);
        return luminance > 128 ? Brushes.Black : Brushes.White;
    }
    public string WindowTitle { get; }
    public LocalizationService Localization => LocalizationService.Instance;
    public string PrimaryLabel { get; }
    public string SecondaryLabel { get; }
    /// <summary>
    /// In dual mode the primary label is shown even when empty; otherwise it is shown only when
    /// text was given.
    /// </summary>
    public bool ShowPrimaryLabel => IsDualMode || !string.IsNullOrEmpty(PrimaryLabel);
    public ObservableCollection<ColorItemViewModel> Colors { get; } = new();

    public ICommand SelectCommand { get; }
    public ICommand SetPrimaryCommand { get; }
    public ICommand SetSecondaryCommand { get; }
    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }

    public ColorPickerViewModel(
        Avalonia.Controls.Window window, 
        TvSystem system = TvSystem.PAL,
        AtariColor? initialColor = null, 
        AtariColor? secondaryColor = null,
        string primaryLabel = "",
        string secondaryLabel = "")
    {
        _window = window;
        _system = system;
        // Joins the localized title with the enum name, for example "... - PAL".
        WindowTitle = $"{Localization["ColorSelectionTitle"]} - {system}";

        // Defaults to colour 0 when the caller gives none.
        SelectedColor = initialColor ?? new AtariColor(0);
        SecondaryColor = secondaryColor;
        PrimaryLabel = primaryLabel;
        SecondaryLabel = secondaryLabel;

        // Build palette (128 colors: 16 hues x 8 luminances)
        // Lum is indices 0, 2, 4...
        // Hue is indices 0, 1, 2 ... 15
        for (int lum = 0; lum < 8; lum++)
        {
            // The hue fills the high nibble and lum*2 the low nibble, so only even bytes appear,
            // ordered luminance by luminance. For example, lum=3 and hue=5 give 5*16+6 = 0x56.
            int lumBase = lum * 2;
            for (int hue = 0; hue < 16; hue++)
            {
                byte val = (byte)((hue * 16) + lumBase);
                Colors.Add(new ColorItemViewModel(new AtariColor(val), system, SetPrimary, SetSecondary));
            }
        }

        // These commands take the colour as a command parameter from the view, unlike the tile
        // commands that carry their own. Select and SetPrimary do the same thing.
        SelectCommand = new RelayCommand<AtariColor>(SetPrimary);
        SetPrimaryCommand = new RelayCommand<AtariColor>(SetPrimary);
        SetSecondaryCommand = new RelayCommand<AtariColor>(SetSecondary);
        OkCommand = new RelayCommand(Confirm);
        CancelCommand = new RelayCommand(Cancel);
    }

    public void SetPrimary(AtariColor color)
    {
        SelectedColor = color;
    }

    public void SetSecondary(AtariColor color)
    {
        // Ignored unless a secondary colour already exists, so a picker opened without one stays
        // in single mode through this path.
        if (IsDualMode)
        {
            SecondaryColor = color;
        }
    }

    public void Confirm()
    {
        // The result is either an (AtariColor, AtariColor?) tuple or a single AtariColor, so the
        // caller must check which type comes back.
        if (IsDualMode)
            _window.Close((SelectedColor, SecondaryColor));
        else
            _window.Close(SelectedColor);
    }

    private void Cancel()
    {
        // Null tells the caller the dialog was cancelled.
        _window.Close(null);
    }
}
