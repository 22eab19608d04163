/*
 * Holds the eight values given to a template's setPushInfo as public properties, which are
 * serialized as a nested object of that template.
 */
namespace com.igetui.api.openservice.payload
{
    /// <summary>
    /// What a template's setPushInfo is given, kept as it came; it travels with the template.
    /// </summary>
    public class PushInfo
    {
        public string ActionLocKey { get; set; }
        public int Badge { get; set; }
        public string Message { get; set; }
        public string Sound { get; set; }
        public string Payload { get; set; }
        public string LocKey { get; set; }
        public string LocArgs { get; set; }
        public string LaunchImage { get; set; }

        /// <summary>
        /// Copies each argument to its property as given, with no checks: strings may be null or
        /// empty, and Badge may be any int.
        /// </summary>
        public PushInfo(string actionLocKey, int badge, string message, string sound, string payload, string locKey, string locArgs, string launchImage)
        {
            ActionLocKey = actionLocKey;
            Badge = badge;
            Message = message;
            Sound = sound;
            Payload = payload;
            LocKey = locKey;
            LocArgs = locArgs;
            LaunchImage = launchImage;
        }
    }
}
