/// <summary>
/// Per-dinosaur setup data: ids, name, start slot, color and NPC difficulty.
/// </summary>
public class DinosaurInfoParam {
    public int ctlId;
    public int dinosourId;
    public string nickName;
    public int initialIndex;
    public int colorId;
    public NPCDifficultyType difficultyType;
    public float scoreScale = 1;
}
