/*
 * Units for lengths; Unknown is zero and Default aliases Pixel.
 */
namespace Html.Engine.Domain.Core
{
    public enum UnitMeasure
    {
        Unknown = 0,

        Pixel = 1,
        Percent = 2,

        Default = Pixel
    }
}
