using UnityEngine;

/// <summary>
/// Music and sound effects. Sits on the root object named "AudioSource" beside its AudioSource, which
/// plays the looping music; effects are played over it once. The numbered methods play clip n of
/// their array, counted from 1.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public AudioClip mainBGM;
	public AudioClip roadBGM;
	public AudioClip startSE;
	public AudioClip nameOKSE;
	public AudioClip buttonOKSE;
	public AudioClip balloonSE;
	public AudioClip badSE;
	public AudioClip alertPanelSE;
	public AudioClip getTrophySE;
	public AudioClip[] whiteOutSE;
	public AudioClip[] resultSE;
	public AudioClip[] challengeSE;
	public AudioClip[] stagingSE;
	public AudioClip[] strongNewGameSE;
	public AudioClip[] popUpStatusSE;

	private AudioSource audioSource;

	void Awake ()
	{
		audioSource = GetComponent<AudioSource> ();
	}

	public void StartMainBGM ()
	{
		PlayBGM (mainBGM);
	}

	public void StartRoadBGM ()
	{
		PlayBGM (roadBGM);
	}

	public void StopBGM ()
	{
		audioSource.Stop ();
	}

	// The music goes on without a restart when that clip is already playing.
	private void PlayBGM (AudioClip clip)
	{
		if (audioSource.isPlaying && audioSource.clip == clip) {
			return;
		}
		audioSource.clip = clip;
		audioSource.loop = true;
		audioSource.Play ();
	}

	public void buttonSE (string name)
	{
		switch (name) {
		case "start":
			audioSource.PlayOneShot (startSE);
			break;
		case "nameOK":
			audioSource.PlayOneShot (nameOKSE);
			break;
		case "buttonOK":
			audioSource.PlayOneShot (buttonOKSE);
			break;
		case "balloon":
			audioSource.PlayOneShot (balloonSE);
			break;
		default:
			Debug.Log ("AudioManager: no button sound named " + name);
			break;
		}
	}

	public void BadSE ()
	{
		audioSource.PlayOneShot (badSE);
	}

	public void AlertPanelSE ()
	{
		audioSource.PlayOneShot (alertPanelSE);
	}

	public void GetTrophySE ()
	{
		audioSource.PlayOneShot (getTrophySE);
	}

	public void WhiteOut (int n)
	{
		audioSource.PlayOneShot (whiteOutSE [n - 1]);
	}

	public void Result (int n)
	{
		audioSource.PlayOneShot (resultSE [n - 1]);
	}

	public void Challenge (int n)
	{
		audioSource.PlayOneShot (challengeSE [n - 1]);
	}

	public void Staging (int n)
	{
		audioSource.PlayOneShot (stagingSE [n - 1]);
	}

	public void StrongNewGameSE (int n)
	{
		audioSource.PlayOneShot (strongNewGameSE [n - 1]);
	}

	public void PopUpStatus (int n)
	{
		audioSource.PlayOneShot (popUpStatusSE [n - 1]);
	}
}
