/*
 * Direction that starts normally, then shows the distance from ScoreMgr as image digits, passing 3
 * as the second argument.
 */
using UnityEngine;

public class ResultDirectionBestScore : ResultDirectionBase
{
    [SerializeField]
    NumericToImageUGUI scoreText = null;

    public override void StartDirection()
    {
        base.StartDirection();
        float num = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistance;

        this.scoreText.SetNumber(num, 3);
    }
}
