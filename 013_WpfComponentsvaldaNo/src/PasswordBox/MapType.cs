namespace WpfComponentsvaldaNo.PasswordBox
{
    /// <summary>
    /// Map types definition using Unsigned Int type.
    /// </summary>
    public enum MapType : uint
    {
        /// <summary>
        /// Values match the Win32 MapVirtualKey map-type codes.
        /// </summary>
        MAPVK_VK_TO_VSC = 0x0,
        MAPVK_VSC_TO_VK = 0x1,
        MAPVK_VK_TO_CHAR = 0x2,
        MAPVK_VSC_TO_VK_EX = 0x3,
    }
}
