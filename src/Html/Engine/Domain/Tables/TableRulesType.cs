/*
 * Bit flags for the inner rules of a table; Both is Horizontal|Verical, which equals 3.
 */
using System;

namespace Html.Engine.Domain.Tables
{
    [Flags()]
    public enum TableRulesType
    {
        None = 0x00,
        Horizontal = 0x01,
        Verical = 0x02,
        Both = Horizontal | Verical,
        Groups = 0x04
    }
}
