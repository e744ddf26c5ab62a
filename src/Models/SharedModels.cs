namespace RetroTools.Shared.Models;

/// <summary>
/// Character modes a graphic can use; pixel encoding is tracked separately in PixelMode.
/// </summary>
public enum CharType
{
    LoRes,
    HiRes,
    Multi
}

public enum PixelMode
{
    OneBitHiRes,
    TwoBitLoResSingle,
    TwoBitLoResDouble
}

public enum PixelType
{
    OneBitSquare,
    OneBitRect,
    OneBitDoubleSquare,
    TwoBitRect,
    TwoBitSquare
}

/// <summary>
/// Television standard the display emulates.
/// </summary>
public enum TvSystem { PAL, NTSC }

/// <summary>
/// One Atari colour byte: high nibble hue, low nibble luminance.
/// </summary>
public readonly record struct AtariColor(byte Value);
