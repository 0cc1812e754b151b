/*
 * Plays a passed clip once on the shared AudioSource, and plays the UI clip at normal pitch on
 * each press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayAudio : MonoBehaviour,IPointerDownHandler
{
    public AudioSource source;
    public AudioClip Uiclip;
    public void PlayAudioClip(AudioClip clip){
        source.PlayOneShot(clip);

    }
    public void OnPointerDown(PointerEventData ped){
        source.pitch = 1f;
        source.PlayOneShot(Uiclip);
    }
}
