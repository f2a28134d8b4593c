/// <summary>
/// Two background music tracks, Music_Menu at 0 and Music_Play at 1, for the menu and for play.
/// </summary>
public enum MusicName
{
    Music_Menu,
    Music_Play,
}
