/*
 * Drives the colour picker headlessly with simulated mouse presses on its swatches and buttons.
 * The test then reads the view model and the dialog's result task. In one-colour mode, a left
 * double-click closes the dialog with the colour, and Cancel gives null. In two-colour mode, a
 * right-click sets the secondary colour, a double-click only selects, and OK returns both colours.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using RetroTools.Shared.Models;
using RetroTools.Shared.ViewModels;
using RetroTools.Shared.Views;
using Xunit;

namespace RetroTools.Shared.Tests;

public class ColorPickerWindowTests
{
    /// <summary>
    /// Shows a visible owner first, then runs queued dispatcher jobs so the dialog's visual tree is
    /// built before swatches are searched.
    /// </summary>
    static Task<object?> Open(ColorPickerWindow picker)
    {
        var owner = new Window();
        owner.Show();
        var result = picker.ShowDialog<object?>(owner);
        Dispatcher.UIThread.RunJobs();
        return result;
    }

    /// <summary>
    /// Clicks the centre of the target, converted into picker coordinates. MouseUp is skipped once
    /// a press has closed the window, as a closing double-click does.
    /// </summary>
    static void Press(ColorPickerWindow picker, Control target, MouseButton button, int times = 1)
    {
        var point = target.TranslatePoint(new Point(target.Bounds.Width / 2, target.Bounds.Height / 2), picker)!.Value;
        for (int i = 0; i < times; i++)
        {
            picker.MouseDown(point, button);
            if (picker.IsVisible) picker.MouseUp(point, button);
        }
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Single requires exactly one swatch tagged with that colour value.
    /// </summary>
    static Border Swatch(ColorPickerWindow picker, byte value) =>
        picker.GetVisualDescendants().OfType<Border>().Single(b => b.Tag is ColorItemViewModel item && item.Color.Value == value);

    /// <summary>
    /// Finds the button by reference equality between its Command and the chosen view-model
    /// command.
    /// </summary>
    static Button Button(ColorPickerWindow picker, System.Func<ColorPickerViewModel, object> command) =>
        picker.GetVisualDescendants().OfType<Button>().Single(b => b.Command == command((ColorPickerViewModel)picker.DataContext!));

    [AvaloniaFact]
    public void SingleColourPickerSelectsWithLeftClickAndClosesOnDoubleClickOrCancel()
    {
        var picker = new ColorPickerWindow(new AtariColor(0x34), TvSystem.PAL);
        var vm = (ColorPickerViewModel)picker.DataContext!;
        var result = Open(picker);
        // All 128 colours get a swatch.
        Assert.Equal(128, picker.GetVisualDescendants().OfType<Border>().Count(b => b.Tag is ColorItemViewModel));
        Assert.All(picker.GetVisualDescendants().OfType<PathIcon>(), icon => Assert.NotNull(icon.Data));

        Press(picker, Swatch(picker, 0x0E), MouseButton.Left);
        Assert.Equal(new AtariColor(0x0E), vm.SelectedColor);
        Assert.Equal("0E", vm.SelectedHex);
        Assert.Same(Brushes.Black, vm.SelectedTextBrush);

        // In one-colour mode, a right-click leaves the selection unchanged.
        Press(picker, Swatch(picker, 0x56), MouseButton.Right);
        Assert.Equal(new AtariColor(0x0E), vm.SelectedColor);
        Assert.False(vm.IsDualMode);

        Press(picker, Swatch(picker, 0x02), MouseButton.Left, times: 2);
        Assert.True(result.IsCompleted);
        Assert.Equal(new AtariColor(0x02), result.Result);

        var cancelled = new ColorPickerWindow(new AtariColor(0x34), TvSystem.PAL);
        var cancelResult = Open(cancelled);
        Press(cancelled, Button(cancelled, vm => vm.CancelCommand), MouseButton.Left);
        Assert.True(cancelResult.IsCompleted);
        Assert.Null(cancelResult.Result);
    }

    [AvaloniaFact]
    public void TwoColourPickerSetsSecondaryWithRightClickAndReturnsBothOnOk()
    {
        var picker = new ColorPickerWindow(new AtariColor(0x34), TvSystem.PAL, new AtariColor(0x10), "Ink", "Paper");
        var vm = (ColorPickerViewModel)picker.DataContext!;
        var result = Open(picker);

        Press(picker, Swatch(picker, 0x1A), MouseButton.Right);
        Assert.Equal(new AtariColor(0x1A), vm.SecondaryColor);
        // The expected 3E equals 0x34 OR 0x1A.
        Assert.Equal("3E", vm.MixedHex);

        // In two-colour mode, a double-click only selects; the dialog stays open until OK.
        Press(picker, Swatch(picker, 0x56), MouseButton.Left, times: 2);
        Assert.False(result.IsCompleted);
        Assert.Equal(new AtariColor(0x56), vm.SelectedColor);

        Press(picker, Button(picker, vm => vm.OkCommand), MouseButton.Left);
        Assert.True(result.IsCompleted);
        Assert.Equal((new AtariColor(0x56), (AtariColor?)new AtariColor(0x1A)), result.Result);
    }
}
