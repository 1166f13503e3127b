/*
 * Plays a goal flag's animation: SetState maps each State value to an Animator trigger. The
 * trigger names are hashed once into static fields, so each call passes an int instead of a
 * string.
 */
using UnityEngine;

public class FlagControl : MarkerController
{
    [Tooltip("アニメーター")]
    [SerializeField]
    private Animator m_Animator = null;

    public static readonly int ANIM_TRIGGER_STAY = Animator.StringToHash("Stay"); // GOALまで来て待機
    public static readonly int ANIM_TRIGGER_IN = Animator.StringToHash("In"); // GOALに突入

    /// <summary>
    /// Marker id for this goal flag, set by its owner.
    /// </summary>
    public int goalMarkerId { get; set; }

    public void SetState(State state)
    {
        if (state == State.Stay)
        {
            m_Animator.SetTrigger(ANIM_TRIGGER_STAY);
        }
        else if (state == State.In)
        {
            m_Animator.SetTrigger(ANIM_TRIGGER_IN);
        }
    }

    public enum State
    {
        Stay, // GOALまで来ている
        In, // GOALに突入した
    }
}
