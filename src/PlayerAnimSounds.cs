/*
 * Restarts the hydraulic sound clip through AudioManager after stopping any current clip, or just
 * stops it.
 */
using UnityEngine;

public class PlayerAnimSounds : MonoBehaviour
{
    public void PlayTowSound()
    {
        AudioManager.instance.StopSoundClip();
        AudioManager.instance.PlaySoundClip("hydraulic", true);
    }

    public void StopTowSound()
    {
        AudioManager.instance.StopSoundClip();
    }
}
