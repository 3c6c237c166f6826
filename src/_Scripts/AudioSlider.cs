/*
 * Slides this sound object toward moveToPos each frame, with the AudioSource pitch following its
 * position. It destroys itself on arrival or when disabled, and removes itself from AudioManager
 * when destroyed.
 */
using UnityEngine;

public class AudioSlider : AudioController
{
    private void Start()
    {
        audiosource = GetComponent<AudioSource>();
    }
    // Update is called once per frame
    void Update()
    {
        if (transform.localPosition != moveToPos)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, moveToPos, Time.deltaTime * moveSpeed);
            // For example, a local x of 1 and a target x of 2 give a pitch of 0.5 + 0.15 × 3 =
            // 0.95.
            audiosource.pitch = 0.5f + 0.15f * (transform.localPosition.x + moveToPos.x);
        }
        else
        {
            Object.Destroy(gameObject);
        }
    }
    private void OnDisable()
    {
        Object.Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.RemoveAudio(this);
        }
    }
    public Vector3 moveToPos;
    public float moveSpeed;
}
