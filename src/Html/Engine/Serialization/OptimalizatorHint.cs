/*
 * Bit flags for hints to the converter; None is zero, and Leaf and Entire can be combined.
 */
using System;

namespace Html.Engine.Serialization
{
    [Flags()]
    public enum OptimalizatorHint
    {
        None = 0,

        Leaf = 1,
        Entire = 2
    }
}
