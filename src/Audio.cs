using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Audio : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        // Plays once for the clip's duration at its pitch, then destroys itself; a pitch of 2
        // halves the lifetime.
        float timeClip = GetComponent<AudioSource>().clip.length / GetComponent<AudioSource>().pitch;
        Invoke("OnDestroy", timeClip + 0.1f);
    }
    private void OnDestroy()
    {
        Destroy(gameObject);
    }
}
