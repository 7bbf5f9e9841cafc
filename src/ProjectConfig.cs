/// <summary>
/// Where the web API and the game server are. The defaults point at this machine and the stand-in
/// servers' default ports; tests and the host may change them.
/// </summary>
public static class ProjectConfig
{
    public static string api_base = "http://127.0.0.1:8880/";
    public static string ip = "127.0.0.1";
    public static int port = 8881;
}
