namespace CommonFunc
{
    /// <summary>
    /// The contents of ConnectionConfig.Config; each value is stored DES-encrypted.
    /// </summary>
    public class ConnectionConfig
    {
        public string SqlConnectionString { get; set; }
        public string MySqlConnectionString { get; set; }
        public string MESConnectionString { get; set; }
        public string CloudConnectionString { get; set; }
        public string MESNetClientConnectionString { get; set; }
        public string MESClientConnectionString { get; set; }
    }
}
