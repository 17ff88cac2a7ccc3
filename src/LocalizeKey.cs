namespace DSSLocalize
{
    /// <summary>
    /// Keys of the words that LocalizeMgr gives.
    /// </summary>
    public enum LocalizeKey
    {
        RESULT_FREE_GIFT,
        RESULT_FREE_GIFT_REMAIN,
        RESULT_SR_GIFT,
        RESULT_SR_GIFT_REMAIN,
        SHARE_TEXT,
        SERIAL_OK,
        SERIAL_NG,
        SERIAL_NOT_CONNECT
    }
}
