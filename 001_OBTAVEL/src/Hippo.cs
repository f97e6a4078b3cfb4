/*
 * Drives a character's idle animations, walking and speech through its Animator and DOTween. Start
 * runs a loop that triggers random joy animations while the Animator sits in idle. Move and Talk
 * each keep one coroutine, stopping the previous one before starting anew, and return it so
 * callers can yield until the walk or speech ends. StopMove and StopTalk cut these short and
 * restore the idle trigger or the talk flag.
 */
using DG.Tweening;
using OBTAVEL;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class Hippo : MonoBehaviour
{
    public enum Direction
    {
        Right,
        Left,
        None
    }

    public bool isAction = false;

    [HideInInspector]
    public int idleHash=Animator.StringToHash("idle");

    #region Animation hash
    [HideInInspector]
    public int interestedHash = Animator.StringToHash("hippo_interested");
    [HideInInspector]
    public int interestedKakeHash = Animator.StringToHash("hippo_interested_kake");
    [HideInInspector]
    public int helpPankakeHash = Animator.StringToHash("hippo_help_pankake");
    [HideInInspector]
    public int joyHippoSpoonHash = Animator.StringToHash("joy_hippo_spoon");
    private int talkHash = Animator.StringToHash("talk");
    private int walkJoyHash = Animator.StringToHash("walk_joy");
    #endregion

    SortingGroup group;
    Animator animator;

    Coroutine talkroutine;
    Coroutine moveroutine;

    void Awake()
    {
        animator = GetComponent<Animator>();
        group = GetComponent<SortingGroup>();
    }

    void Start()
    {
        StartCoroutine(WaitTime());
    }

    /// <summary>
    /// After a 5-second delay this polls every 8 seconds, and a joy only fires while layer 0
    /// reports the state named idle, so it does not override other states; the single
    /// WaitForSeconds is reused on every pass.
    /// </summary>
    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(5f);
        string idle = "idle";
        var wait8sec = new WaitForSeconds(8f);
        while (true)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(idle))
            {
                PlayRandomJoy();
            }
            yield return wait8sec;
        }
    }

    /// <summary>
    /// Left mirrors the character by rotating 180 degrees around Y; Right and None both reset to
    /// the default rotation.
    /// </summary>
    public void LookSide(Direction side)
    {
        if (side == Direction.Left)
            transform.rotation = Quaternion.Euler(0, 180, 0);
        else
            transform.rotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Stopping the old coroutine alone would leave its DOMove tween running, so DOKill also kills
    /// every tween on this transform first; None leaves the facing unchanged at either end.
    /// </summary>
    public Coroutine Move(Vector3 point, float time, Direction start = Direction.None, Direction end = Direction.None)
    {
        if (moveroutine != null)
        {
            StopCoroutine(moveroutine);
            transform.DOKill();
        }

        moveroutine = StartCoroutine(Moveroutine(point, time, start, end));
        return moveroutine;
    }

    /// <summary>
    /// Forcing idle here is needed because the interrupted routine never reaches its own idle
    /// trigger or end facing.
    /// </summary>
    public void StopMove()
    {
        if (moveroutine == null)
            return;

        StopCoroutine(moveroutine);
        transform.DOKill();
        animator.SetTrigger(idleHash);
    }

    IEnumerator Moveroutine(Vector3 point,float time,Direction start,Direction end)
    {
        if(start!=Direction.None)
            LookSide(start);

        animator.SetTrigger(walkJoyHash);

        // Linear ease keeps the walk speed constant; "time" is the tween duration in seconds.
        yield return transform.DOMove(point, time).SetEase(Ease.Linear).WaitForCompletion();

        animator.SetTrigger(idleHash);

        if(end!=Direction.None)
            LookSide(end);
    }

    /// <summary>
    /// The old talk coroutine is stopped and the VOICE group released before the new sound names
    /// are played.
    /// </summary>
    public Coroutine Talk(params string[] soundName)
    {
        if (talkroutine != null)
        {
            StopCoroutine(talkroutine);
        }
        AudioController.Release(StreamGroup.VOICE);
        talkroutine = StartCoroutine(Talkroutine(soundName));
        return talkroutine;
    }

    public void StopTalk()
    {
        if (talkroutine == null)
            return;

        StopCoroutine(talkroutine);
        AudioController.Release(StreamGroup.VOICE);
        animator.SetBool(talkHash, false);
    }

    /// <summary>
    /// The talk bool stays true for the seconds PlaySound returns; a return of 2.5 holds the
    /// talking animation for 2.5 seconds.
    /// </summary>
    IEnumerator Talkroutine(string[] soundName)
    {
        animator.SetBool(talkHash, true);
        yield return new WaitForSeconds(AudioController.PlaySound(soundName, StreamGroup.VOICE));
        animator.SetBool(talkHash, false);
    }
    public void PlayRandomJoy()
    {
        // Integer Range excludes the upper bound, so rand is 0 to 3 and each of the four triggers
        // has an equal chance.
        int rand = UnityEngine.Random.Range(0, 4);
        switch (rand)
        {
            case 0:
                animator.SetTrigger(interestedHash);
                break;
            case 1:
                animator.SetTrigger(interestedKakeHash);
                break;
            case 2:
                animator.SetTrigger(helpPankakeHash);
                break;
            case 3:
                animator.SetTrigger(joyHippoSpoonHash);
                break;
        }
    }

    /// <summary>
    /// id is an Animator parameter hash, such as the public hash fields above.
    /// </summary>
    public void PlayAnimation(int id)
    {
        animator.SetTrigger(id);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
