/*
 * Form body encodings; Default aliases Encoded (1), so default(FormEncoding) is Plain.
 */
namespace Html.Engine.Domain.Forms
{
    public enum FormEncoding
    {
        Default = Encoded,
        Plain = 0,
        Encoded = 1,
        MultiPart = 2
    }
}
