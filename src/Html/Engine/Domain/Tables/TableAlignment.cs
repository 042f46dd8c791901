/*
 * Table alignments; Default aliases Left, the zero value.
 */
namespace Html.Engine.Domain.Tables
{
    public enum TableAlignment
    {
        Default = Left,
        Left = 0,
        Center = 1,
        Right = 2,
    }
}
