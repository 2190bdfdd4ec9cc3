/// <summary>
/// Play modes stored in UserData.mode: numbered levels or an endless run.
/// </summary>
public enum PlayMode
{
    LEVEL = 0,
    ENDLESS = 1,
}
