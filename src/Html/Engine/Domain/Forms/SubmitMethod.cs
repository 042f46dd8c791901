/*
 * Form submit methods; Default aliases Post, which is also the zero value.
 */
namespace Html.Engine.Domain.Forms
{
    public enum SubmitMethod
    {
        Default = Post,
        Post = 0,
        Get = 1
    }
}
