/// <summary>
/// Names atlases; UIAtlas is fixed at 0, so BigUIAtlas is 1 and the rest count up from there.
/// </summary>
public enum AtlasType
{
    UIAtlas = 0,

    BigUIAtlas,

    DinosaurAtlas,

    IO,

    CharaIconAtlas,

    AotemanAtlas
}
