/*
 * Bit flags for link rel values, one bit each, so several relationships can combine in one value
 * while None stays zero. HtmlElementMap translates rel words into these, mapping "other" to
 * Custom.
 */
using System;

namespace Html.Engine.Domain.Meta
{
    [Flags()]
    public enum ReferenceRelationship
    {
        None = 0x0,

        Alternate = 0x1,
        Bookmark = 0x2,
        Chapter = 0x4,
        Content = 0x8,
        Copyright = 0x10,
        Glossary = 0x20,
        Help = 0x40,
        Index = 0x80,
        Next = 0x100,
        Previous = 0x200,
        Section = 0x400,
        Start = 0x800,
        Stylesheet = 0x1000,
        Subsection = 0x2000,

        Icon = 0x4000,
        License = 0x8000,
        Custom = 0x10000
    }
}
