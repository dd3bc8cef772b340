namespace SDecryptHT.Objects
{
    /// <summary>
    /// The database options of a saved decryption that is run again.
    /// </summary>
    public struct DatabaseOptions
    {
    }
}
