namespace MG.Core.Emun
{
    /// <summary>
    /// The numbers are sent as message properties, so existing values must not change.
    /// </summary>
    public enum SystemType
    {
        /// <summary>
        /// Edc系统
        /// </summary>
        Edc=1,
        /// <summary>
        /// Dpis系统
        /// </summary>
        医患=2,
        /// <summary>
        /// 赠药系统
        /// </summary>
        赠药=3
    }
}
