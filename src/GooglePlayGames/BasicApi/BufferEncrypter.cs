namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A method to encrypt/decrypt data.  Used for testing, not for production.
    /// </summary>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
