/*
 * Plays its AudioSource at random intervals, but only during game hours and weathers enabled in
 * the inspector. Start copies the toggles into arrays indexed by the game-hour value and by
 * AudioManager's weather type, picks the mixer group, and draws the first wait. Update checks both
 * arrays and replays the clip once it has stopped and the wait has passed.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PreSoundController : MonoBehaviour
{

    [SerializeField]
    private bool hour1 = true;
    [SerializeField]
    private bool hour2 = true;
    [SerializeField]
    private bool hour3 = true;
    [SerializeField]
    private bool hour4 = true;
    [SerializeField]
    private bool hour5 = true;
    [SerializeField]
    private bool hour6 = true;
    [SerializeField]
    private bool hour7 = true;
    [SerializeField]
    private bool hour8 = true;
    [SerializeField]
    private bool hour9 = true;
    [SerializeField]
    private bool hour10 = true;
    [SerializeField]
    private bool hour11 = true;
    [SerializeField]
    private bool hour12 = true;

    [SerializeField]
    private bool weatherNormal = true;
    [SerializeField]
    private bool weatherLightRain = true;
    [SerializeField]
    private bool weatherModerateRain = true;
    [SerializeField]
    private bool weatherHeavyRain = true;
    [SerializeField]
    private bool weatherLightWind = true;
    [SerializeField]
    private bool weatherHeavyWind = true;
    [SerializeField]
    private bool weatherSnow = true;
    [SerializeField]
    private bool weatherSandStorm = true;

    [SerializeField]
    [Range(0,3600)]
    private float randMin;
    [SerializeField]
    [Range(0, 3600)]
    private float randMax;

    /// <summary>
    /// These arrays are built once in Start, so changing the serialized flags later has no effect.
    /// The hour index must fall within 0–11 and the weather index within 0–7.
    /// </summary>
    private bool[] hourArray;
    private bool[] weatherArray;


    private AudioSource audioSource;

    private float lastPlayTime;
    private float rand;

    void Start()
    {

        hourArray = new bool[]{ hour1, hour2, hour3, hour4, hour5, hour6, hour7, hour8, hour9, hour10, hour11, hour12 };
        weatherArray = new bool[] { weatherNormal, weatherLightRain, weatherModerateRain, weatherHeavyRain, weatherLightWind, weatherHeavyWind, weatherSnow, weatherSandStorm };

        audioSource = GetComponent<AudioSource>();
        if (GamePrefs.Is3DEffect.IsOn)
        {
            // With 3D effects on, sound goes to mixer group 7 and is spatialized; otherwise it
            // goes to group 4.
            audioSource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[7];
            audioSource.spatialize = true;
        }
        else
        {
            audioSource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[4];
        }
        lastPlayTime = Time.time;

        rand = Random.Range(randMin, randMax);
    }
    void Update()
    {
        if (!hourArray[CGameTime.Instance.GetGameHourValue()])
        {
            return;
        }
        if(!weatherArray[(int)AudioManager.GetInstance.WeatherType])
        {
            return;
        }
        if (!audioSource.isPlaying && (Time.time - lastPlayTime) > rand)
        {
            audioSource.Play();
            lastPlayTime = Time.time;
            // Each play draws a new wait between randMin and randMax seconds, measured from the
            // start of this play.
            rand = Random.Range(randMin, randMax);
        }
    }

}
