/*
 * Kinds of container element; Section is the only member.
 */
namespace Html.Engine.Domain.Core
{
    public enum ContainerType
    {
        Section
    }
}
