/*
 * Drives a train's engine and creep sounds from its speed. Start maps the AudioSources on this
 * GameObject, in component order, into static arrays and fields, and fills the engine pitch and
 * volume limits. Each frame, Update reads SplineWalkerDistance.Speed[1] and keeps the engine
 * source chosen by tempVar looping, with pitch remapped from 0–90 speed. It plays only the creep
 * loop whose speed band matches and stops the others. The references are static, so the last
 * instance to run Start sets them for all instances.
 */
using UnityEngine;
public class DummySoundManager : MonoBehaviour
{
    /// <summary>
    /// Fifteen slots, but Start fills only indices 1 to 10 of engine_s and 0 to 3 of horn_s; the
    /// others stay null.
    /// </summary>
    public static AudioSource[] engine_s = new AudioSource[15];
    public static AudioSource[] horn_s = new AudioSource[15];

    public static float[] eng_p_min = new float[5];//engine sound
    public static float[] eng_p_max = new float[5];//engine sound
    public static float tooslow_p_min = 0.3f;
    public static float tooslow_p_max = 0.5f;
    public static float slow_p_min = 0.5f;
    public static float slow_p_max = 0.7f;
    public static float medium_p_min = 0.7f;
    public static float medium_p_max = 1f;
    public static float fast_p_min = 1f;
    public static float fast_p_max = 1f;

    public static float[] eng_v_min = new float[5];//engine sound
    public static float[] eng_v_max = new float[5];//engine sound
    public static float tooslow_v_min = 1f;
    public static float tooslow_v_max = 1f;
    public static float slow_v_min = 1f;
    public static float slow_v_max = 1f;
    public static float medium_v_min = 1f;
    public static float medium_v_max = 1f;
    public static float fast_v_min = 1f;
    public static float fast_v_max = 1f;

    public static GameObject SoundObject;
    public static AudioSource[] AS;
    public static AudioSource too_slow_s;
    public static AudioSource slow_s;
    public static AudioSource medium_s;
    public static AudioSource fast_s;
    public static AudioSource brake_s;
    float trainSpeed;
    /// <summary>
    /// Indexes both engine_s and the five-entry pitch arrays, so only 1 to 4 have both a source and
    /// limits; the default 3 plays AS[2].
    /// </summary>
    public int tempVar = 3;

    // Use this for initialization
    void Start()
    {
        SoundObject = this.gameObject;
        // Needs at least 13 AudioSources, since horn_s[3] takes AS[12]; several engine slots share
        // one source.
        AS = SoundObject.GetComponents<AudioSource>();
        engine_s[1] = AS[1];
        engine_s[2] = AS[2];
        engine_s[3] = AS[2];
        engine_s[4] = AS[3];
        engine_s[5] = AS[3];
        engine_s[6] = AS[4];
        engine_s[7] = AS[3];
        engine_s[8] = AS[1];
        engine_s[9] = AS[1];
        engine_s[10] = AS[1];
        too_slow_s = AS[4];
        slow_s = AS[5];
        medium_s = AS[6];
        fast_s = AS[7];
        brake_s = AS[8];
        horn_s[0] = AS[9];
        horn_s[1] = AS[10];
        horn_s[2] = AS[11];
        horn_s[3] = AS[12];
        // Overwrites the static limits with pitch 0.5–1 and volume 0.4–1 for all five entries.
        for (int iter = 0; iter < eng_p_min.Length; iter++)
        {
            //sound min max values
            eng_p_min[iter] = 0.5f;
            eng_p_max[iter] = 1f;
            eng_v_min[iter] = 0.4f;
            eng_v_max[iter] = 1f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        trainSpeed = SplineWalkerDistance.Speed[1];
        if(!engine_s[tempVar].isPlaying)
        {
            engine_s[tempVar].Play();
            engine_s[tempVar].loop = true;
        }
        // Speed 45 gives pitch 0.75 with the 0.5–1 limits. Nothing clamps the result, so speeds
        // above 90 push pitch past 1.
        engine_s[tempVar].pitch = Remap(trainSpeed, 0, 90, eng_p_min[tempVar], eng_p_max[tempVar]);
        //creep sounds
        if (trainSpeed < 4)
        {
            // Below speed 4 all creep loops stop; Stop is called only when one of them is playing.
            if (too_slow_s.isPlaying || slow_s.isPlaying || medium_s.isPlaying || fast_s.isPlaying)
            {
                too_slow_s.Stop();
                slow_s.Stop();
                medium_s.Stop();
                fast_s.Stop();
            }
        }
        else if (trainSpeed < 10)
        {
            {
                if (!too_slow_s.isPlaying)
                {
                    too_slow_s.Play();
                    too_slow_s.loop = true;
                }
                // Each band still maps over the full 0–90 range, so at speed 6 this pitch is 0.3 +
                // 6/90 × 0.2 ≈ 0.313.
                too_slow_s.pitch = Remap(trainSpeed, 0, 90, tooslow_p_min, tooslow_p_max);
                slow_s.Stop();
                medium_s.Stop();
                fast_s.Stop();
            }
        }
        else if (trainSpeed < 20)
        {
            {
                if (!slow_s.isPlaying)
                {
                    slow_s.Play();
                    slow_s.loop = true;
                }
                // Across its 10–20 band the slow loop's pitch moves only from about 0.522 to
                // 0.544.
                slow_s.pitch = Remap(trainSpeed, 0, 90, slow_p_min, slow_p_max);
                too_slow_s.Stop();
                medium_s.Stop();
                fast_s.Stop();
            }
        }
        else if(trainSpeed < 35)
        {
            {
                if (!medium_s.isPlaying)
                {
                    medium_s.Play();
                    medium_s.loop = true;
                }

                medium_s.pitch = Remap(trainSpeed, 0, 90, medium_p_min, medium_p_max);
                too_slow_s.Stop();
                slow_s.Stop();
                fast_s.Stop();
            }
        }
        else if (trainSpeed < 50)
        {
            {
                if (!fast_s.isPlaying)
                {
                    fast_s.Play();
                    fast_s.loop = true;
                }
                // fast_p_min and fast_p_max are both 1, so this pitch stays at 1. At speed 50 or
                // above no branch runs, and the creep loop last started keeps playing at its last
                // pitch.
                fast_s.pitch = Remap(trainSpeed, 0, 90, fast_p_min, fast_p_max);
                too_slow_s.Stop();
                slow_s.Stop();
                medium_s.Stop();
            }
        }
    }
    /// <summary>
    /// Maps value linearly from the from1–to1 range onto from2–to2 without clamping; equal from1
    /// and to1 divide by zero.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return ((value - from1) / (to1 - from1)) * (to2 - from2) + from2;
    }
}
