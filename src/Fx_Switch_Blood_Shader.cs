/*
 * Picks a cheaper or a custom shader for the material depending on device strength, then removes
 * itself. The change applies to every renderer sharing that material.
 */
using UnityEngine;

public class Fx_Switch_Blood_Shader : MonoBehaviour
{
    [SerializeField]
    protected Material _mat;
    Shader shaderWeek;
    Shader shaderStrong;
    // Start is called before the first frame update
    protected void Start()
    {
        shaderStrong = Shader.Find("Custom/Blood");
        shaderWeek = Shader.Find("Mobile/Particles/Alpha Blended");
        bool isWeakDevice = OSInfo.IsCurrentDeviceWeak;
        if (isWeakDevice)
        {
            _mat.shader = shaderWeek;
        }
        else
        {
            _mat.shader = shaderStrong;
        }
        // Only the component is destroyed, not its GameObject.
        Destroy(this);
    }
}
