/*
 * Drives the character's idle animation. Each frame adds elapsed time, and once the total reaches
 * the stored interval the Animator returns to idle and fires a random joy trigger. Calling
 * AnimatorPeppa with talk true while sounds are enabled plays the talk state and restarts the
 * countdown instead.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PepaAnimatorController : MonoBehaviour
{
	public static PepaAnimatorController Instance;
	public Animator pepaAnim;
	private string[] joyTriggers;
	private bool activrandomanimate;
	private bool timeact;
	private float timeranimation;
	private float tm;
	private float timetalk;
	private Sequence mySequence;

	private void Awake()
	{
		Instance = this;
		mySequence = DOTween.Sequence();
	}

	private void Start()
	{
		joyTriggers = new string[]
		{
			"peppa_interested",
			"peppa_interested_kake",
			"peppa_help_pankake",
			"joy_peppa_spoon"
		};
	}

	private void Update()
	{
		AnimatorPeppa(7f, false);
	}

	public void AnimatorPeppa(float time = 7f, bool talk = true)
	{
		timeranimation += Time.deltaTime;
		if (talk && GameSettings.IsSoundsEnabled())
		{
			timetalk = time;
			timeranimation = 0f;
			pepaAnim.Play("idle_talk");
			Debug.Log("talk");
			return;
		}
		// timetalk starts at 0, so the first Update fires a joy trigger at once. After that the
		// interval is the time argument, 7 seconds by default.
		if (timeranimation >= timetalk)
		{
			timetalk = time;
			timeranimation = 0f;
			pepaAnim.Play("idle");
			// The int Range excludes 4 and picks one of four entries, matching the length of
			// joyTriggers.
			pepaAnim.SetTrigger(joyTriggers[UnityEngine.Random.Range(0, 4)]);
			AnimatorPeppa(7f, false);
		}
	}
}
