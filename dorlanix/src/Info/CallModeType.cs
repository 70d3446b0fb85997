namespace dorlanix.Info
{
    /// <summary>
    /// Where the user's calls are made; the values are the engine's login modes.
    /// </summary>
    public enum CallModeType
    {
        MyComputer = 1,
        DeskPhone = 2,
        OtherPhone = 3
    }

    /// <summary>
    /// The engine's login-mode values the client compares its setting with.
    /// </summary>
    public static class LoginMode
    {
        /// <summary>
        /// The computer itself is the phone.
        /// </summary>
        public const int ENDPOINT = (int)CallModeType.MyComputer;
    }

    public enum LoginState
    {
        LoginStarted,
        LoginInProgress,
        LoginSuccessful,
        LoginFailed,
        LoginAborted,
        PairedEndpointLoginStarted,
        PairedEndpointLoginFailed
    }

    public enum LogoffState
    {
        LogoffStarted,
        LogoffInProgress,
        LogoffSuccessful,
        LogoffFailed
    }

    public enum InstantMessageError
    {
        CreateSessionFailed,
        LoginFailed
    }
}
