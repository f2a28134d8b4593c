/// <summary>
/// Two character sides; Automan is first, so default(CharaType) is Automan rather than Monster.
/// </summary>
public enum CharaType
{
    Automan,

    Monster
}
