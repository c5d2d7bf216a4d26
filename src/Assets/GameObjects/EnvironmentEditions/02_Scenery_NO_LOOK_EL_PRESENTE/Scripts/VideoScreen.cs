/*
 * Plays the video at the path supplied by the scene service through this object's VideoPlayer,
 * with its sound sent to the AudioSource, then hides the video special screen when playback stops.
 * An empty path hides the screen at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using Zenject;
using TellaDor.Services;

public class VideoScreen : MonoBehaviour
{
    [Inject]
    ITrainingManagerSceneService sceneService;
    [Inject]
    ISpecialScreenService specialScreens;

    VideoPlayer player;
    AudioSource audio;

    void Start()
    {
        if (string.IsNullOrEmpty(sceneService.VideoPath()))
            specialScreens.HideScreen(SpecialScreenID.Video);
            
        StartCoroutine(PlayVideo());
    }

    private void OnDisable()
    {
        player.Stop();
        audio.Stop();
    }

    IEnumerator PlayVideo()
    {
        player = GetComponent<VideoPlayer>();
        player.audioOutputMode = VideoAudioOutputMode.AudioSource;
        player.EnableAudioTrack(0, true);
        audio = GetComponent<AudioSource>();
        player.SetTargetAudioSource(0, audio);
        player.url = sceneService.VideoPath();
        player.Prepare();

        // Prepare works asynchronously, so the coroutine polls once per frame until the player
        // reports it is ready.
        while (!player.isPrepared)
            yield return null;

        player.Play();
        audio.Play();

        while (player.isPlaying)
            yield return null;

        specialScreens.HideScreen(SpecialScreenID.Video);
    }   
}
