/*
 * Plays an intro briefing that types a fixed mission line into a UI text one letter at a time,
 * with a sound per letter, then lets a button load the gameplay scene. Start schedules Starter,
 * which hands the string to StartMissionMessage; a self-restarting coroutine then calls missionOne
 * once per tick until letterIndex reaches the string's end and sets isMissionTyping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class AnimSceneController : MonoBehaviour {

    public Text missionText;
    public string mission1;
    public GameObject other;
    public GameObject loading;

    public AudioClip clip;
    public AudioClip btnPress;

	public bool isMissionTyping = false;
    public bool isFade = false;

    /// <summary>
    /// The index of the next letter to type; reset where a message starts.
    /// </summary>
    private int letterIndex;

    private void Start () {
        // The typing starts 0.3 seconds after the scene starts, not at once.
        Invoke("Starter", 0.3f);
    }
    public void PlayNow()
    {
        other.SetActive(false);
        loading.SetActive(true);
        // The scene is loaded by name, so "Game_Play" must be in the build's scene list.
        SceneManager.LoadScene("Game_Play");
    }
    public void Starter()
    {
        mission1 = " Get into US Army Training School to be extraordinary Military Commando Fighter";

        StartMissionMessage(0.1f, mission1);
    }
    public void StartMissionMessage(float showtime , string str)
    {
        // Stopping running coroutines first keeps an earlier typing chain from adding letters
        // between the new one's.
        StopAllCoroutines();
        isMissionTyping = false;
        letterIndex = 0;
        StartCoroutine(MissionCoroutine(showtime, str));
    }
    /// <summary>
    /// Each pass waits t, plays the clip and adds one letter, then starts a fresh copy of itself.
    /// At 0.1 seconds the line appears at ten letters a second. After the last letter one more pass
    /// plays the clip, sets the flag and ends the chain.
    /// </summary>
    private IEnumerator MissionCoroutine(float t , string str)
    {
        if(!isMissionTyping)
        {
            yield return new WaitForSeconds(t);
            GetComponent<AudioSource>().PlayOneShot(clip);
            missionOne(str);
            StartCoroutine(MissionCoroutine(t, str));
        }
    }
    public void missionOne(string st)
    {
        if (letterIndex < st.Length)
        {
            missionText.text = missionText.text + st[letterIndex];
            letterIndex++;
        }
        else
        {
        	isMissionTyping = true;
        }
        
    }
}
