/*
 * Plays a one-shot intro after TriggerSequence: a light follows the loudness of the first clip,
 * all scene lights come on, the camera animation plays while the mill rotates, background details
 * are destroyed and the main UI appears. One AudioSource plays each sound in turn by swapping its
 * clip. At the end it records the camera pose, prepares the environment through SAGSliderControl
 * and destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;

public class SAGIntroController : MonoBehaviour
{
    AudioSource source;
    Light FizzingLight;

    public AudioClip LightsOnSFX;

    public GameObject MainUI;
    public GameObject MainCamera;

    public GameObject[] BGDetailObjects;
    public Light[] SceneLights;
    public AudioClip HeavySlide;
    public AudioClip HeavySlam;
    IEnumerator mainRoutineIE;
    IEnumerator pauseRoutineIE;
    Coroutine MainRoutine;
    Coroutine PauseRoutine;

    public SAGSliderControl SAGSliderController;
    
    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
        // SceneLights[0] doubles as the flickering light, so the array must not be empty;
        // ActivateLights later sets it to 1 with the rest.
        FizzingLight = SceneLights[0];
    }

    public void TriggerSequence()
    {
        mainRoutineIE = IntroSequence();
        MainRoutine = StartCoroutine(mainRoutineIE);
    }

    IEnumerator IntroSequence()
    {
        yield return new WaitForSeconds(0.5f);
        // Plays the clip the AudioSource already holds; FlickerLight then runs until that clip
        // stops.
        source.Play();
        yield return StartCoroutine(FlickerLight());
        ActivateLights();
        yield return new WaitForSeconds(0.5f);
        source.clip = HeavySlide;
        Animation ZoomToObject = MainCamera.GetComponent<Animation>();
        SAGSliderController.RotateMillForIntro();
        source.Play();
        ZoomToObject.Play();
        yield return new WaitForSeconds(5f);
        RemoveDisposableObjects();
        yield return new WaitForSeconds(1f);
        source.clip = HeavySlam;
        source.Play();
        ZoomToObject.Stop();
        yield return new WaitForSeconds(1f);
        DisplayControls();
        yield return new WaitForSeconds(0.5f);
        StopCoroutine(MainRoutine);
        SAGSliderController.RecordCamPosition(MainCamera.transform.position, MainCamera.transform.rotation, 1);
        SAGSliderController.PrepInternalEnvironment();
        Destroy(gameObject);
        yield break;
    }

    IEnumerator FlickerLight()
    {
        while (source.isPlaying)
        {
            GetVolumeSetLight();
            yield return null; 
        }
    }

    void GetVolumeSetLight()
    {
        const int sample_size = 32;
        float rms;
        float[] samples = new float[sample_size];
        // Reads the latest 32 samples of channel 1 and takes their RMS; if every sample is 0.2,
        // the RMS is 0.2 and the intensity becomes 1.0.
        source.GetOutputData(samples, 1);
        int i;
        float sum = 0;

        for(i = 0; i < sample_size; i++)
        {
            sum += samples[i] * samples[i];
        }
        rms = Mathf.Sqrt(sum / sample_size);
        FizzingLight.intensity = rms * 5;
    }

    void ActivateLights()
    {
        PlayLightsOnSound();
        int lights_n = SceneLights.Length;
        for (int iLight = 0; iLight < lights_n; iLight++)
        {
            SceneLights[iLight].intensity = 1;
        }
    }

    void PlayLightsOnSound()
    {
        source.clip = LightsOnSFX;
        source.Play();
    }

    void RemoveDisposableObjects()
    {
        int detail_n = BGDetailObjects.Length;
        for (int i = 0; i < detail_n; i++)
        {
            Destroy(BGDetailObjects[i]);
        }
    }

    void DisplayControls()
    {
        PlayLightsOnSound();
        MainUI.SetActive(true);
    }
}
