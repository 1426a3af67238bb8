/*
 * Plays clips back to back in the order given by Sequence, where each character is a digit
 * indexing Loops. Update starts the next clip whenever the source stops. FadeOut and FadeIn tween
 * the volume, and Fading stops Update from resetting the volume until FadeIn's tween completes.
 */
using UnityEngine;

public class MusicLoopPlayer : MonoBehaviour
{
	public AudioClip[] Loops;
	public string Sequence;
	private int CurrentLoop;
	private static GameObject ThisGameObject;
	private static MusicLoopPlayer instance;
	
	public static MusicLoopPlayer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (MusicLoopPlayer)ThisGameObject.GetComponent(typeof(MusicLoopPlayer));
			}
			return instance;
		}
	}
	
	public static void ChangeSequence(string NewSequence)
	{
		Instance.Sequence = NewSequence;
	}
	
	void Awake()
	{
		ThisGameObject = gameObject;
	}
	
	private void PlayNextLoop()
	{
		// The counter rises before it is used, so the first clip played comes from Sequence[1].
		// For example, "012" plays 1, 2, 0, 1 and so on.
		CurrentLoop++;
		if (CurrentLoop >= Sequence.Length)
		{
			CurrentLoop = 0;
		}
		string CurrentCharacter = Sequence.Substring(CurrentLoop,1);
		// Each character must be a digit from 0 to 9 that falls inside Loops.
		int LoopIndex = int.Parse(CurrentCharacter);
		audio.clip = Loops[LoopIndex];
		audio.Play();
	}
	
	void Update()
	{
		if (!audio.isPlaying)
		{
			if (Fading == false)
			{
				audio.volume = GameEngine.MusicVolume;
			}
			PlayNextLoop();
		}
	}
	
	private static bool Fading = false;
	
	public static void FadeOut(float FadeOutTime)
	{
		// Fading stays true after the fade-out and is cleared only by FadeInComplete.
		Fading = true;
		iTween.AudioTo(ThisGameObject,0.0f,1.0f,FadeOutTime);
	}
	
	public static void FadeIn(float FadeInTime)
	{
		iTween.AudioTo(ThisGameObject,iTween.Hash (
                "volume",GameEngine.MusicVolume,
                "time",FadeInTime,
                "oncomplete","FadeInComplete",
				"onCompleteTarget",ThisGameObject
                ));
	}
	
	void FadeInComplete()
	{
		Fading = false;
	}

}
