/*
 * Samples frame rate every updateInterval seconds of real time and keeps the last six samples in a
 * ring buffer for averaging. Instance is assigned in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCheck : MonoBehaviour
{
    public float updateInterval = 0.5F;
    public const int Min_FPS = 17;

    public static FPSCheck Instance;

    private void Awake()
    {
        Instance = this;
    }

    private const int CHECK_LEN = 6;
    private float[] fpsArr= new float[CHECK_LEN];

    private int fpsArrIndex;
    private int frameIndex = 0;
    private float lastFrameTime;

    public float curFPS = 0;
    private void Update()
    {
        frameIndex++;
        if (Time.realtimeSinceStartup >= lastFrameTime + updateInterval)
        {
            // Frames counted since the last sample divided by the unscaled time elapsed, so 30
            // frames in 0.5 s gives 60.
            curFPS = frameIndex / (Time.realtimeSinceStartup - lastFrameTime);
            frameIndex = 0;
            lastFrameTime = Time.realtimeSinceStartup;
            // Wrapping before the write keeps the index cycling from 0 to 5.
            fpsArrIndex = fpsArrIndex % CHECK_LEN;
            fpsArr[fpsArrIndex] = curFPS;
            fpsArrIndex++;
        }
    }

    /// <summary>
    /// 获取平均FPS
    /// </summary>
    /// <returns></returns>
    public float GetAverageFPS()
    {
        float totalAvarage = 0;
        for (int i = 0; i < CHECK_LEN; i++)
        {
            totalAvarage += fpsArr[i];
        }
        // Divides by the full buffer length. Slots not yet written still hold 0 and count toward
        // the average.
        return totalAvarage / CHECK_LEN;
    }
}
