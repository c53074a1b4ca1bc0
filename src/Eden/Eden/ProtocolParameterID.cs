namespace syvelin.Eden
{
    //////////////////////////////////////////////////
    // The server's own parameters (house parameters use their component UId)
    public enum ProtocolParameterID : uint
    {
        EVE_LOGIN               = 1010001,  // Request: {"user","password"}; Response: Int = TcpClient.EState
        EVE_USER_NEW            = 1010003,  // Physical: the configuration changed
        EVE_SERVER_DB_MD5       = 1010007,  // Response: CharString, MD5 of the .eden configuration
        EVE_DB_DOWNLOAD         = 1010008,  // Request: CharString client MD5; Response: CharString {"size","md5"} then Array chunks
        EVE_CLIENT_KEY          = 1010009,  // Response: UChar = EPriorityLevel
        EVE_SERIAL              = 1010017,  // Response: CharString
        EVE_PARAMETER           = 1010018,  // Physical: CharString {"ready","id"}
        EVE_SERVER_TIMESTAMP    = 1010021,  // Response: CharString
        EVE_SERVER_VERSION      = 1010028,  // Response: CharString
        EVE_SERVER_LICENSE      = 1010029,  // Response: CharString
        EVE_INFOS_UUID          = 1010030,
        PARAMETER_QUATUM        = 1010031
    }

    public enum EParameterReady
    {
        not_ready = 0,
        ready = 1
    }

    public enum EPriorityLevel
    {
        Level_UnKnown = 0,
        Level_Guest,
        Level_User,
        Level_Installer,
        Level_Admin
    }
}
