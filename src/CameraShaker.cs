/*
 * Keeps one global instance in the static shake field, which is set in Start. At start it disables
 * every virtual camera not tagged "vCam". ShakeCamera runs at most one shake at a time, tracked
 * through the Shaker handle.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    CinemachineVirtualCamera[] vcam;
    Coroutine Shaker = null;
    public static CameraShaker shake;
    void Start()
    {
        shake = this;
        vcam = FindObjectsOfType<CinemachineVirtualCamera>();
        foreach (CinemachineVirtualCamera cam in vcam)
        {
            if(cam.tag != "vCam")
            {
                cam.gameObject.SetActive(false);
            }
        }
    }

    
    public void ShakeCamera(float amp = 3, float freq = 3, float frameLength = .2f)
    {
        if(Shaker == null)
        {
            // The handle is cleared only when the ramp finishes, so calls made during a shake are
            // ignored.
            Shaker = StartCoroutine(CameraShakeRamp(amp, freq, frameLength));
        }

        
    }
    /// <summary>
    /// Shakes the cameras one after another, not together, and each needs a
    /// CinemachineBasicMultiChannelPerlin component. With the defaults (amp 3, frameLength 0.2),
    /// each camera gets amplitudes 0, 1 and 2 for 0.2 s each and is then reset to 0.
    /// </summary>
    IEnumerator CameraShakeRamp(float amp, float freq, float frameLength)
    {
        foreach (CinemachineVirtualCamera cam in vcam)
        {
            for (int i = 0; i < amp; i++)
            {
                cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = i;
                cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = freq;
                yield return new WaitForSeconds(frameLength);
            }
            cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0;
            cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = 0;
            yield return null;
        }
        Shaker = null;
    }
}
