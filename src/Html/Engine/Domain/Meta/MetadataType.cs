/*
 * Meta tag kinds; Custom is both Default and zero, and HtmlElementMap uses Mime for http-equiv.
 */
namespace Html.Engine.Domain.Meta
{
    public enum MetadataType
    {
        Default = Custom,
        Custom = 0,
        Mime = 1
    }
}
