/*
 * Plays the current home's zither score note by note through AudioManager. SetValue picks the
 * score, and Update starts the Play coroutine whenever no GuZhengLayer window is open and stops it
 * when one is. Play clears its own handle a second after finishing, so Update replays the score in
 * a loop.
 */
using UnityEngine;
using System.Collections;

public class GuZheng : MonoBehaviour
{
    public byte value;
    public string score = string.Empty;

    private Coroutine playTask;

    public void SetValue(byte value)
    {
        this.value = value;
        // Values other than 1 and 2 leave the previous score in place.
        if (value == 1)
        {
            score = GlobalData.GetInstance.curHomeInfo.guZhengMusic1;
        }
        else if (value == 2)
        {
            score = GlobalData.GetInstance.curHomeInfo.guZhengMusic2;
        }
    }
    void Update()
    {
        if(GlobalBehaviour.GetInstance.GetUILayer<GuZhengLayer>() == null)
        {
            if(playTask == null && !string.IsNullOrWhiteSpace(score))
                playTask =StartCoroutine(Play());
        }
        else
        {
            if (playTask != null)
            {
                StopCoroutine(playTask);
                playTask = null;
            }
        }
    }

    public IEnumerator Play()
    {
        int octave = 1;
        byte combo = 0;
        for (int i = 0; i < score.Length; i++)
        {
            // Each character is found by its position in this string; characters not in the
            // string, and '+', are skipped.
            int index = "ZXCVBASDFGQWERT123456_P0O+I".IndexOf(score[i]);
            if (index < 0 || score[i] == '+')
                continue;
            // A first character at index 15–18 sets octave 1–4 instead of playing. The base
            // duration is 0.625 − octave × 0.125, so octave 1 gives 0.5 s and octave 4 gives 0.125
            // s.
            if (i == 0 && index >= 15 && index <= 18)
            {
                octave = index - 14;
                continue;
            }
            // Indexes 0–20 name sound clips; higher ones such as '0' or 'O' play nothing and act
            // as rests, with 'O' lasting four times as long.
            if (index < 21)
            {
                // One preceding '+' selects the lower raised pitch; two select the higher one.
                if (i > 0 && score[i - 1] == '+')
                {
                    if (i > 1 && score[i - 2] == '+')
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + index, AudioManager.AudioType.threeenvironment, transform, 0, null, audio => { audio.pitch = 1.122462f; });
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + index, AudioManager.AudioType.threeenvironment, transform, 0, null, audio => { audio.pitch = 1.059463f; });
                    }
                }
                else
                    AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + index, AudioManager.AudioType.threeenvironment, transform);
            }
            float time = 0.625f - octave * 0.125f;
            if (score[i] == 'O')
                time *= 4;
            // A following '_' halves the duration and 'P' divides it by 16. Each 'I' lets the next
            // note start at once, up to four in a row before a wait is forced.
            while(i + 1 < score.Length)
            {
                if (score[i + 1] == '_')
                {
                    time /= 2;
                    ++i;
                }
                else if (score[i + 1] == 'P')
                {
                    time /= 16;
                    ++i;
                }
                else if (score[i + 1] == 'I')
                {
                    ++i;
                    if (combo < 4)
                    {
                        ++combo;
                        time = 0;
                    }
                    else
                        break;
                }
                else
                    break;
            }
            if (time > 0)
            {
                combo = 0;
                yield return new WaitForSeconds(time);
            }
        }
        yield return new WaitForSeconds(1);
        playTask = null;
    }
}
