/*
 * Base for one result screen effect: a small state machine (FadeIn, Fixed, FadeOut, NONE) mirrored
 * into the Animator's State integer. Taps advance it, either skipping the fade-in to Fixed or
 * starting the fade-out. Animation events arrive through OnFadeInComplete and OnFadeOutComplete,
 * and the latter hands control back to the ResultDirection.
 */
using UnityEngine;
using System.Collections;

public class ResultDirectionBase : MonoBehaviour
{

    /// <summary>
    /// These integer values are sent to the Animator, so their order must match its State
    /// transitions.
    /// </summary>
    protected enum AnimState
    {
        FadeIn,
        Fixed,
        Fadeout
    }

    [SerializeField]
    protected Animator anim = null;

    [SerializeField]
    protected ResultDirection director = null;

    public DirectionState state { get; protected set; }

    protected virtual void Awake()
    {
        // Every direction starts hidden until ResultDirection activates it.
        this.gameObject.SetActive(false);
    }

    public virtual void StartDirection()
    {
        this.SetState(DirectionState.FadeIn);
        this.SetAnimState(AnimState.FadeIn);
        // Moves the object far off screen for its first frame, then restores its position.
        StartCoroutine(this.coroutineDisable1Frame());
    }

    IEnumerator coroutineDisable1Frame()
    {
        Vector3 startPos = transform.position;

        transform.position = Vector3.one * 10000;

        yield return new WaitForEndOfFrame();
        transform.position = startPos;
    }

    private void SetState(DirectionState nextState)
    {
        this.state = nextState;
    }

    public virtual void OnPressed()
    {
        // Taps during FadeOut or NONE are ignored.
        switch (this.state)
        {
            case DirectionState.FadeIn:
                this.SetFixedPosition();
                break;
            case DirectionState.Fixed:
                this.StartFadeOut();
                break;
        }
    }


    public virtual void SetFixedPosition()
    {
        this.SetState(DirectionState.Fixed);
        this.SetAnimState(AnimState.Fixed);
    }

    public virtual void OnFadeInComplete()
    {
        this.SetFixedPosition();
    }

    public virtual void OnFadeOutComplete()
    {
        this.SetState(DirectionState.NONE);
        this.director.OnEndDirection();
    }

    protected virtual void StartFadeOut()
    {
        this.SetState(DirectionState.FadeOut);
        this.SetAnimState(AnimState.Fadeout);
    }

    private void SetAnimState(AnimState nextState)
    {
        this.anim.SetInteger("State", (int)nextState);
    }
}
