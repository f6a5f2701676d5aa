namespace WpfComponentsvaldaNo.DatePicker
{
    /// <summary>
    /// DatePicker states definition using Enumerator type.
    /// </summary>
    public enum DatePickervaldaNoState
    {
        /// <summary>
        /// DatePicker's loading state.
        /// </summary>
        LOADING = 1,

        /// <summary>
        /// DatePicker's loaded state.
        /// </summary>
        LOADED = 2,

        /// <summary>
        /// DatePicker's opening state.
        /// </summary>
        OPENING = 3,

        /// <summary>
        /// DatePicker's opened state.
        /// </summary>
        OPENED = 4,

        /// <summary>
        /// DatePicker's closing state.
        /// </summary>
        CLOSING = 5,

        /// <summary>
        /// DatePicker's closed state.
        /// </summary>
        CLOSED = 6
    }
}
