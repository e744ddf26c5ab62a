/*
 * Checks that PAL and NTSC give different colours and that PaletteChanged fires once per real
 * change. It also checks that the full colour list is the 128 even bytes.
 */
using System.Linq;
using Avalonia.Headless.XUnit;
using RetroTools.Shared.Models;
using RetroTools.Shared.Services;
using Xunit;

namespace RetroTools.Shared.Tests;

public class AtariPaletteServiceTests
{
    [AvaloniaFact]
    public void PaletteFilesGiveColoursThatFollowTheTvSystem()
    {
        int changes = 0;
        void OnChanged() => changes++;
        AtariPaletteService.PaletteChanged += OnChanged;
        try
        {
            AtariPaletteService.CurrentSystem = TvSystem.PAL;
            // The counter is cleared after the first set, whose event count depends on the system
            // left by earlier code.
            changes = 0;
            var pal = AtariPaletteService.GetColor(new AtariColor(0x34));
            Assert.False(pal.R == pal.G && pal.G == pal.B, "a hue byte gives a grey");

            AtariPaletteService.CurrentSystem = TvSystem.NTSC;
            // The second, identical set must not raise the event again.
            AtariPaletteService.CurrentSystem = TvSystem.NTSC;
            Assert.Equal(1, changes);
            Assert.NotEqual(pal, AtariPaletteService.GetColor(0x34));

            var all = AtariPaletteService.GetAllColors().Select(c => (int)c.Value);
            Assert.Equal(Enumerable.Range(0, 128).Select(i => i * 2), all);
        }
        finally
        {
            AtariPaletteService.PaletteChanged -= OnChanged;
            // The system is static state shared with other tests, so PAL is restored.
            AtariPaletteService.CurrentSystem = TvSystem.PAL;
        }
    }
}
