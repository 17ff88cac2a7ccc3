/*
 * Plays result directions one after another. EnqueueDirection hands over a list of
 * ResultDirectionType, DequeueDirection starts the first one, and each direction reports back
 * through OnEndDirection. That call starts the next direction, or closes the result direction on
 * the ResultPanel when the list is empty. Only the direction at index (int)type is active, so
 * resultDirections must be in the same order as the enum. Taps are forwarded to the running
 * direction, and every frame all directions are pinned to local zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResultDirection : SubPanelBase
{
    [SerializeField]
    ResultDirectionBase[] resultDirections = null;

    private ResultDirectionBase currentResultDirection = null;
    /// <summary>
    /// Holds the caller's list by reference, so removing entries here also changes the caller's
    /// list.
    /// </summary>
    private List<ResultDirectionType> currentResultDirectionQueue = null;


    void Awake()
    {
        this.initDirections();
    }

    void initDirections()
    {
        foreach (ResultDirectionBase dir in resultDirections)
        {
            dir.transform.localPosition = Vector3.zero;
        }
    }

    private void SetVisibleDirection(ResultDirectionType type)
    {
        for (int i = 0; i < this.resultDirections.Length; i++)
        {
            resultDirections[i].gameObject.SetActive(i == (int)type);
        } 
    }

    private void StartDirection(ResultDirectionType type)
    {
        this.SetVisibleDirection(type);
        this.currentResultDirection = this.resultDirections[(int)type];
        this.currentResultDirection.StartDirection();
    }

    public void OnEndDirection()
    {
        // Cleared first so taps that arrive before the next direction starts are ignored.
        this.currentResultDirection = null;

        // Without a queue nothing follows, and the result panel is not closed.
        if (this.currentResultDirectionQueue == null)
            return;

        if (this.currentResultDirectionQueue.Count <= 0)
        {
            SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().CloseResultDirection();
        }
        else
        {
            this.DequeueDirection();
        }
    }

    public void OnPressResultDirection()
    {
        // Uses Unity object truthiness, which is false for null or destroyed objects.
        if (this.currentResultDirection)
        {
            this.currentResultDirection.OnPressed();
        }
    }


    public void EnqueueDirection(List<ResultDirectionType> list)
    {
        this.currentResultDirectionQueue = list;
    }

    public void DequeueDirection()
    {
        // An empty list starts nothing; OnEndDirection handles that case by closing instead.
        if (this.currentResultDirectionQueue.Count > 0)
        {
            StartCoroutine(this.coroutineDequeueDirection());
        }
    }

    IEnumerator coroutineDequeueDirection()
    {
        this.SetDirectionPos(Vector3.zero);
        // Positions are reset and one frame passes before the next direction is activated.
        yield return new WaitForEndOfFrame();
        this.StartDirection(this.currentResultDirectionQueue[0]);
        // Removed only after starting, so HasDirection stays true until the coroutine has run.
        this.currentResultDirectionQueue.RemoveAt(0);
    }

    public bool HasDirection()
    {
        if (this.currentResultDirectionQueue == null)
            return false;
        return this.currentResultDirectionQueue.Count > 0;
    }


    void Update()
    {
        // Re-pins all directions to local zero every frame.
        this.SetDirectionPos(Vector3.zero);
    }

    void SetDirectionPos(Vector3 pos)
    {
        foreach (ResultDirectionBase dir in this.resultDirections)
        {
            dir.transform.localPosition = pos;
        }
    }
}
