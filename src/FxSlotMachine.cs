/*
 * Spins a wheel and fires particle bursts as each of ten shells passes a reference direction.
 * Start builds the shells, and Update detects each crossing by the sign change of a dot product
 * kept in dotOld.
 */
using System.Collections.Generic;
using UnityEngine;

public class FxSlotMachine : MonoBehaviour
{
    public ParticleSystem _ps;
    public ParticleSystem _psStatic;
    public GameObject _BaseShell;
    Vector3 cloneEulerRot;
    public float weelSpeed;
    public Transform _wheel;
    public Transform _outrunning;
    List<Transform> _Transforms = new List<Transform>();
    float[] dotOld = new float[10];

	void Start ()
    {
        _Transforms.Add(_BaseShell.transform);
        _BaseShell.SetActive(false);

        // The base shell plus nine clones at 36 degree steps give ten shells around the full
        // circle, all starting hidden.
        for (int i = 1; i < 10; i++)
        {
            cloneEulerRot.z = i * 36;
            GameObject shellClone = Instantiate(_BaseShell, transform.position, Quaternion.identity, transform);
            shellClone.transform.localEulerAngles = cloneEulerRot;
            _Transforms.Add(shellClone.transform);
            shellClone.SetActive(false);
        }
    }

    void Update()
    {
        _wheel.Rotate(new Vector3(0, 0, -Time.deltaTime * weelSpeed));
        for (int i = 0; i < 10; i++)
        {
            float dot = Vector3.Dot(_Transforms[i].transform.up, _outrunning.right);
            // Fires once per crossing, when the shell's up axis goes from negative to positive
            // against _outrunning.right; dotOld starts at zero, so nothing fires on the first
            // frame.
            if (dot > 0 && dotOld[i] < 0)
            {
                _Transforms[i].gameObject.SetActive(false);
                _Transforms[i].gameObject.SetActive(true);
                _ps.transform.parent = _Transforms[i].GetChild(0);
                _ps.transform.localPosition = Vector3.zero;
                _ps.transform.localEulerAngles = Vector3.zero;
                _ps.Stop();
                _ps.Play();
                _psStatic.Stop();
                _psStatic.Play();
            }
            dotOld[i] = dot;
        }
    }
}
