/*
 * Checks once a second and, when nothing is playing, starts a random clip from musics, avoiding a
 * repeat of the last index when there is more than one clip.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour 
{
	public AudioClip[] musics;
	
	private AudioSource MainAS;
	private int currentMusic;
	
	private void Start()
	{
		MainAS = GetComponent<AudioSource>();
		
		InvokeRepeating("CheckingMusic", 1f, 1f);
	}
	
	private void CheckingMusic()
	{
		if(!MainAS.isPlaying && musics.Length > 0)
		{
			int newSong = Random.Range(0, musics.Length);
			
			// A repeat pick retries through recursion until a different index comes up. Because
			// currentMusic starts at 0, the first pick also avoids index 0.
			if(newSong == currentMusic && musics.Length > 1)
				CheckingMusic();
			else
			{
				currentMusic = newSong;
				MainAS.clip = musics[newSong];
				MainAS.PlayOneShot(MainAS.clip);
			}
		}
	}
}
