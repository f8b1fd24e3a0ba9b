/*
 * Spins a Rigidbody about its local x axis while the up or down arrow is held. Each frame it also
 * feeds the current spin to a material as "_MotionAmount". The angular speed cap is raised to 100
 * so that dividing by 100 maps full spin to about ±1 before the value is clamped.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f, 0, 0) * acceleration, ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f, 0, 0) * acceleration, ForceMode.Acceleration);
        }
        
        // Send shutter speed to the shader to alter motion vector strength
        float amount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            motionVectorRenderer
                .material
                .SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
        }
    }

    /// <summary>
    /// Caches the shader property ID once, so SetFloat does not look up the name every frame.
    /// </summary>
    static class Uniforms
    {
        internal static readonly int _MotionAmount
            = Shader.PropertyToID("_MotionAmount");
    }

}
