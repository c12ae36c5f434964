using UnityEngine;
using UnityEngine.Audio;

public class OptionsMenu : MonoBehaviour
{
    /// <summary>
    /// Receives the volume value and only writes it to the log.
    /// </summary>
    public void SetVolume(float volume)
    {
        Debug.Log(volume);
    }

    void Start()
    {
     
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
