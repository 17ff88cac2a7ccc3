/*
 * Short-lived love point effect. It jumps to a random point up to 500 units from the center, then
 * every image moves back to zero over 0.5 s, each lagging the previous one by 0.1. When time runs
 * out, the item asks ResultPanel to destroy it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultLovePointAnimItem : MonoBehaviour
{
    const float randomRange = 500.0f;
    const float MoveDuration = 0.5f;

    [SerializeField]
    Image[] images = null;

    float startTime = 0;

    Vector3 startPos;

    void Start()
    {
        this.setImagePos(Random.insideUnitCircle * randomRange);
        startPos = this.images[0].transform.localPosition;
        this.startTime = Time.time;
    }

    void setImagePos(Vector3 pos)
    {
        foreach (Image image in this.images)
        {
            image.transform.localPosition = pos;
        }
    }

    void Update()
    {
        float curTime = Time.time - startTime;

        float val = curTime / MoveDuration;
        if (val >= 1.0f)
        {
            SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().DestroyLovePoint(this);
        }
        else
        {
            updateMove(val);
        }
    }

    void updateMove(float val)
    {
        for (int i = 0; i < this.images.Length; i++)
        {
            // Per-image delay; for example, at val 0.5 image 2 is 0.3 of the way along its path.
            float diff = val - i * 0.1f;
            diff = Mathf.Clamp(diff, 0, 1);
            this.images[i].transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, diff);

            Color col = this.images[i].color;
            // Later images fade sooner; at val 0.5 image 0 has alpha 0.7 and image 2 has alpha
            // 0.5.
            col.a = Mathf.Clamp(1 - val - i *0.1f + 0.2f, 0, 1);
            this.images[i].color = col;
        }
    }

}
