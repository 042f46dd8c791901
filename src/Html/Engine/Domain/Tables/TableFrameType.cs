/*
 * Bit flags for which outer sides of a table are drawn; All combines the four sides into 0xF.
 */
using System;

namespace Html.Engine.Domain.Tables
{
    [Flags()]
    public enum TableFrameType
    {
        None = 0x00,

        Top = 0x001,
        Bottom = 0x002,
        Left = 0x004,
        Right = 0x008,

        All = Top | Bottom | Left | Right
    }
}
