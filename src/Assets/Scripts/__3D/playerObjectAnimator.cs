/*
 * Pushes state and behavior to the Animator's State integer and Blend float, and only on frames
 * where they differ from the last values pushed.
 */
using UnityEngine;

public class playerObjectAnimator : MonoBehaviour {

    public Animator at;
    public RuntimeAnimatorController ct;
    public State state;
    public State stateTemp;
    public float behavior;
    public float behaviorTemp;

    public float[] behaviorList;

    void Awake()
    {
        at.runtimeAnimatorController = ct;
        // Awake sets state from the hash of the current or next state's name; Start then overrides
        // it with Idle.
        state = (State)GetState();
    }

    void Start()
    {
        state = State.Idle;
		behavior = 0;
    }

    private int GetState()
    {
        if (at.IsInTransition(0))
        {
            return at.GetNextAnimatorStateInfo(0).nameHash;
        }
        return at.GetCurrentAnimatorStateInfo(0).nameHash;
    }

    void Update()
    {
        if (state != stateTemp)
        {
            stateTemp = state;
            at.SetInteger("State", (int)state);
        }
        if (behavior != behaviorTemp)
        {
            behaviorTemp = behavior;
            at.SetFloat("Blend", behavior);
        }
    }
}
