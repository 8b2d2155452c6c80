namespace IEWebSiteLogon
{
    /// <summary>
    /// What a login form is looked for: saving new credentials or filling saved ones.
    /// </summary>
    public enum TransactionType
    {
        TransactionType_Register,
        TransactionType_Logon
    }
}
