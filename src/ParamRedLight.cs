/*
 * Row of indicator lights that shows a count. SetLight either shows the first num lights at once,
 * or lets Update step the shown count toward the target at lightChangeSpeed lights per second. In
 * fade mode the lights are never toggled: their wanted state goes into isLightList, and lightFade
 * eases each CanvasRenderer alpha toward 1 or 0 every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParamRedLight : MonoBehaviour
{
    [SerializeField]
    public GameObject[] Lights = null;

    /// <summary>
    /// Wanted visibility per light, read by lightFade; sized to match Lights in Awake.
    /// </summary>
    bool[] isLightList = null;

    private int targetLightNum = 0;
    private float currentLightNum = 0;

    bool isAnim = false; //灯りのアニメーションが行われてるか
    bool isFade = false; //灯りのアニメーションはフェードか

    float lightChangeSpeed = 5.0f;

    void Awake()
    {
        this.isLightList = new bool[this.Lights.Length];
    }

    public void SetLight(int num, bool immediate = true, bool fade = false)
    {
        // The isFade chosen here also governs every later SetLightNow call until the next
        // SetLight.
        this.targetLightNum = num;
        this.isFade = fade;
        if (immediate)
        {
            this.isAnim = false;
            // Animated mode keeps currentLightNum from the previous call, so the count walks on
            // from there.
            this.currentLightNum = num;
            this.SetLightNow(num);
        }
        else
        {
            this.isAnim = true;
        }

    }

    private void SetLightNow(int num)
    {
        for (int i = 0; i < this.Lights.Length; i++)
        {
            if (this.isFade)
            {
                this.isLightList[i] = i < num;
            }
            else
            {
                this.Lights[i].SetActive(i < num);
            }
        }
    }

    void Update()
    {
        if (this.isFade)
        {
            this.lightFade();
        }

        if (!this.isAnim)
            return;

        float dist = this.currentLightNum - this.targetLightNum;



        // Snaps once within one light of the target; for example, going from 0 toward 4 at 5 per
        // second, after 0.6 s current is 3, and the gap of 1 snaps it to 4.
        if (Mathf.Abs(dist) <= 1)
        {
            this.isAnim = false;
            this.SetLightNow(this.targetLightNum);

        }
        else
        {
            this.currentLightNum += (dist < 0 ? lightChangeSpeed : -lightChangeSpeed) * Time.deltaTime;
            // Rounds the fractional count so the lights change one at a time.
            this.SetLightNow(Mathf.RoundToInt(currentLightNum));
        }

    }

    void lightFade()
    {
        for (int i = 0; i < this.Lights.Length; i++)
        {
            GameObject light = this.Lights[i];
            bool isVisible = this.isLightList[i];

            CanvasRenderer renderer = light.GetComponent<CanvasRenderer>();
            Color col = renderer.GetColor();
            // Moves 20 percent of the remaining distance each frame, so the easing is tied to
            // frame rate rather than to time.
            col.a = Mathf.Lerp(col.a, isVisible ? 1 : 0, 0.2f);
            renderer.SetColor(col);
        }
    }
}
