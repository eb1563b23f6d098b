/*
 * Repeatedly counts frames over a wait of frequency seconds and shows the rounded rate on a label.
 */
using UnityEngine;
using System.Collections;

public class FPS : MonoBehaviour
{
    public UILabel fpsLabel;
    public float frequency = 0.5f;

    public int FramesPerSec { get; protected set; }

    void Start()
    {
        StartCoroutine(FPSShow());
    }

    IEnumerator FPSShow()
    {
        for (;;)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            
            yield return new WaitForSeconds(frequency);
 
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // The span is measured in real time, so 31 frames over 0.52 s gives 59.6, which rounds
            // to 60.
            FramesPerSec = Mathf.RoundToInt(frameCount/timeSpan);

            fpsLabel.text = FramesPerSec.ToString() + " fps";
        }
    }
}
