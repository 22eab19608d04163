namespace com.igetui.api.openservice
{
    /// <summary>
    /// A push template; IGtPush sends every public member of the template's own class.
    /// </summary>
    public interface ITemplate
    {
    }
}
