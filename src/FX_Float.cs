/*
 * Bobs the object up and down and rocks it slightly about z, driven only by elapsed time, in edit
 * mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FX_Float : MonoBehaviour
{
    RectTransform rt;
    float tau = 6.283f;
    Vector3 localPosition = new Vector3();
    Vector3 localEulerAngles = new Vector3();

    void Start()
    {
        rt = gameObject.GetComponent<RectTransform>();
    }

    void Update()
    {
        // tau/2 is about pi, so the bob repeats every 2 seconds with a swing of ±15 units.
        localPosition.y = Mathf.Sin(Time.time * tau / 2) * 15f;

        // The two sines have amplitudes 0.5 and 1, so the tilt stays within ±1.5 degrees.
        localEulerAngles.z = Mathf.Sin((Time.time * tau / 2 - tau / 4) / 2) * 0.5f + Mathf.Sin((Time.time * tau / 2 - tau / 4) / 1) * 1f;

        if(rt != null)
        {
            rt.localPosition = localPosition;
        }
        else
        {
            transform.localPosition = localPosition;
        }
        transform.localEulerAngles = localEulerAngles;
    }
}
