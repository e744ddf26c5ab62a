/*
 * Shows a colour picker window whose full constructor gives a new ColorPickerViewModel the window,
 * TV system, starting colours and labels; presses on colour items pick colours or confirm.
 */
using RetroTools.Shared.Models;
using RetroTools.Shared.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;


namespace RetroTools.Shared.Views;

public partial class ColorPickerWindow : Window {
  /// <summary>
  /// Avalonia requires a parameterless constructor for <see cref="InitializeComponent"/>.
  /// Real instances are constructed via the (AtariColor?, TvSystem, AtariColor?, string, string) constructor.
  /// </summary>
  public ColorPickerWindow() {
    InitializeComponent(loadXaml: true);
  }

  public ColorPickerWindow(AtariColor? initialColor = null,
                    TvSystem system = TvSystem.PAL,
                    AtariColor? secondaryColor = null,
                    string primaryLabel = "",
                    string secondaryLabel = "") {
    InitializeComponent(loadXaml: true);
    DataContext = new ColorPickerViewModel(this, system, initialColor, secondaryColor, primaryLabel, secondaryLabel);
  }

  void OnColorPointerPressed(object? sender, PointerPressedEventArgs e)
  {
    // Presses on controls whose Tag is not a ColorItemViewModel are left unhandled.
    if (sender is not Control c || c.Tag is not ColorItemViewModel item) return;
    var props = e.GetCurrentPoint(this).Properties;
    // The first press of a double click has ClickCount 1 and sets the primary colour, so the
    // second press (ClickCount 2) confirms that same colour; in dual mode it does nothing.
    if (e.ClickCount == 2 && props.IsLeftButtonPressed)
    {
      if (DataContext is ColorPickerViewModel vm && !vm.IsDualMode)
        vm.Confirm();
    }
    else if (props.IsLeftButtonPressed)
      item.SetPrimaryCommand.Execute(null);
    else if (props.IsRightButtonPressed)
      item.SetSecondaryCommand.Execute(null);
    // Marked handled even when no branch ran, such as a middle-button press.
    e.Handled = true;
  }
}
