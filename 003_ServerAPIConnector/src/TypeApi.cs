namespace ServerAPIConnector
{
    /// <summary>
    /// The REST APIs; each has its URI under [RestAPIURI] in ServerAPIConnector.ini.
    /// </summary>
    public enum TypeApi
    {
        UC01,
        UC02,
        UC03,
        UC04,
        UC05,
        UC19,
        GetCodingData,
        GetKey,
        IMTAuthCheck,
        TransactionResult
    }
}
