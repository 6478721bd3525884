namespace MUVoiceJWData
{
    /// <summary>
    /// ボイス状況種類.
    /// </summary>
    public enum SituationType{
        Random, //! ランダム.
        Normal, ///! 通常.
    };
}
