/*
 * Points a follow camera at a given object through the second slot of a Cinemachine target group.
 * TargetControl puts the object into slot 1 with weight 0.6 and turns the follow camera on, or
 * just turns it off. SoftDolly steps that slot's weight by 0.01 sixty times, 0.6 in total. It then
 * empties the slot, turns the camera off and leaves the weight at 0.6 or 0. Both assume m_Targets
 * has at least two entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
public class CameraMultiLookAt : MonoBehaviour
{
    public CinemachineVirtualCamera followCam;
    public CinemachineTargetGroup targetGroup;

    public void TargetControl(GameObject target, bool add = true)
    {
        if(add == true)
        {
            targetGroup.m_Targets[1].weight = 0.6f;
            targetGroup.m_Targets[1].target = target.transform;
            followCam.gameObject.SetActive(true);
        }
        else if(add == false)
        {
            followCam.gameObject.SetActive(false);
        }
    }

    IEnumerator SoftDolly(bool dollyIn)
    {
        for(int i = 0; i < 60; i++)
        {
           if(dollyIn)
           {
                targetGroup.m_Targets[1].weight += .01f;
           }
            else
            {
                targetGroup.m_Targets[1].weight -= .01f;
            }
            yield return new WaitForSeconds(.01f);
        }
        targetGroup.m_Targets[1].target = null;
        followCam.gameObject.SetActive(false);
        if(dollyIn)
        {
            targetGroup.m_Targets[1].weight = 0.6f;
        }
        else
        {
            targetGroup.m_Targets[1].weight = 0;
        }
    }
}
