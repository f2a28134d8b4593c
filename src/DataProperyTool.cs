/*
 * Static formulas for gameplay numbers: camera offset from dinosaur size, coin bonus by destroy
 * count, NPC difficulty mix and NPC score scales. GetNPCScoreScale and GetBaseScoreScale branch on
 * NPCDifficultyType. GetBaseScoreScale also reads the player's win and fail streaks from
 * PlayerData.
 */
using UnityEngine;

public class DataProperyTool
{
    
    public static Vector3 GetCameraDistance(float dinasourHeight,float scale)
    {
        // Height times 7, growing by 17.5% for each unit of scale above 1, with z a fixed negative
        // ratio of y. For example, height 2 and scale 3 give 2*7*1.35 = 18.9, so the offset is (0,
        // 18.9, about -8.9).
        float len = dinasourHeight * 7 * (1 + (scale - 1) * 0.175f);
        float x = 0f;
        float y = len;
        float z = len * -0.47114f;
        Vector3 pos = new Vector3(x, y, z);
        return pos;
    }

    /// <summary>
    /// 获取固定吃掉动物获得的金币加成
    /// </summary>
    /// <returns></returns>
    public static float GetDestoryAddCoin(int destoryCount)
    {
        // Tiers are checked from the highest down, so the first match wins. Each 250 destroyed
        // adds 0.1, up to 0.5 from 1250 on. For example, 600 gives 0.2 and anything below 250
        // gives 0.
        if (destoryCount >= 1250)
        {
            return 0.5f;
        }

        if (destoryCount >= 1000)
        {
            return 0.4f;
        }

        if (destoryCount >= 750)
        {
            return 0.3f;
        }

        if (destoryCount >= 500)
        {
            return 0.2f;
        }

        if (destoryCount >= 250)
        {
            return 0.1f;
        }

        return 0f;
    }

    //恐龙id转化恐龙类型
    public static int GetDinasourType(int dinasourId)
    {
        // Integer division drops the last decimal digit, so id 37 gives type 3.
        return dinasourId / 10;
    }
    /// <summary>
    /// 获取NPC难度  0:简单  1：中等  2：困难
    /// </summary>
    /// <param name="scoreScale"></param>
    /// <returns></returns>
    public static int[] GetNPCDifficulty(int scoreScale)
    {
        // Every array sums to 7. A scoreScale of 0, a negative value or anything above 32 falls
        // through to the final {2, 3, 2}.
        if (1 <= scoreScale && scoreScale <= 4)
        {
            return new int[] { 0, 0, 7 };
        }
        else if (5 <= scoreScale && scoreScale <= 9)
        {
            return new int[] { 0, 3, 4 };
        }
        else if (10 <= scoreScale && scoreScale <= 15)
        {
            return new int[] { 2, 2, 3 };
        }
        else if (16 <= scoreScale && scoreScale <= 24)
        {
            return new int[] { 3, 2, 2 };
        }
        else if (25 <= scoreScale && scoreScale <= 32)
        {
            return new int[] { 4, 3, 0 };
        }
        else
        {
            return new int[] { 2, 3, 2 };
        }
    }
    /// <summary>
    /// 获取npc恐龙的倍数
    /// </summary>
    /// <param name="playerScoreScale"></param>
    /// <returns></returns>
    public static float GetNPCScoreScale(int playerScoreScale, NPCDifficultyType npcType)
    {
        // A difficulty type not listed below keeps minScale at 1.
        float minScale = 1;
        switch (npcType)
        {
            case NPCDifficultyType.Easy:
                minScale = playerScoreScale - 4;
                break;
            case NPCDifficultyType.Middle:
                minScale = playerScoreScale - 3;
                break;
            case NPCDifficultyType.Difficulty:
                minScale = playerScoreScale - 2;
                break;
        }


        // The lower bound is raised to at least 1. Float Random.Range includes both ends, so for
        // player 6 and Middle the floored result lies from 3 to 6, and 6 comes only from the exact
        // upper end.
        minScale = minScale < 1 ? 1 : minScale;
        return Mathf.Floor(Random.Range(minScale, playerScoreScale));
    }

    public static int GetMaxNPCDinosourLevel(int playerLvl, int npcMaxLevel, NPCDifficultyType npcType)
    {
        
        return npcMaxLevel;
        
    }

    public static float GetBaseScoreScale(NPCDifficultyType npcType)
    {
        PlayerInfoParam info = PlayerData.Instance.playerData.playerInfo;
        // A streak of 1 counts as 0, so each consecutive win or loss from the second on shifts the
        // scale by 0.1. For example, Easy with continueWin 3 and continueFail 0 gives 0.7 + 0.2 =
        // 0.9.
        int ContinueWin = info.continueWin - 1 < 0 ? 0 : info.continueWin - 1;
        int ContinueFail = info.continueFail - 1 < 0 ? 0 : info.continueFail - 1;
        switch (npcType)
        {
            case NPCDifficultyType.Easy:
                return 0.7f + ContinueWin * 0.1f - ContinueFail * 0.1f;
            case NPCDifficultyType.Middle:
                return 0.85f + ContinueWin * 0.1f - ContinueFail * 0.1f;
            case NPCDifficultyType.Difficulty:
                return 1f + ContinueWin * 0.1f - ContinueFail * 0.1f;
        }
        // Reached only for difficulty types not handled above.
        return 1;
    }
}
