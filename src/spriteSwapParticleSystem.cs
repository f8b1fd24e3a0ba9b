/*
 * Each time the object is enabled, it reads the parent Animator's input_x and input_y to choose
 * one of four dash sprites and a particle start size. It puts that sprite in texture-sheet slot 0
 * and spawns a dashBurst at its position.
 */
using UnityEngine;

public class spriteSwapParticleSystem : MonoBehaviour {


    ParticleSystem ps;
    Animator anim;
    public Sprite[] dashDirections;
    public GameObject dashBurst;

	void OnEnable()
	{

        int directionNum = 0;
        anim = GetComponentInParent<Animator>();
        ps = GetComponent<ParticleSystem>();

        if (anim.GetFloat("input_x") > 0 ) {
        	directionNum = 2; //directionA 
        	ps.startSize = 1.8f;
        }
        if (anim.GetFloat("input_x") < 0 ) {
        	directionNum = 0; //directionB
        	ps.startSize = 1.8f;
        }

        // The y checks run after the x checks, so any nonzero y wins. For example, input_x 1 with
        // input_y -1 gives index 1 and size 1. With both inputs at zero, index 0 is used and
        // startSize is left unchanged.
        if (anim.GetFloat("input_y") > 0 ) {
        	directionNum = 3; //directionC
        	ps.startSize = 1f;
		
        }
        if (anim.GetFloat("input_y") < 0 ) {
        	directionNum = 1; //directionD
        	ps.startSize = 1f;
        }

    
        ps.textureSheetAnimation.SetSprite(0, dashDirections[directionNum]);
        Instantiate(dashBurst, transform.position, Quaternion.Euler(Vector3.zero));
    }
}
