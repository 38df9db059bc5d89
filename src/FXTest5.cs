/*
 * Plays one of three detachable particle effects chosen by index 0 to 2; any other index does
 * nothing.
 */
using UnityEngine;

public class FXTest5 : MonoBehaviour
{
    public ParticleSystem[] _ps;

 
    public void Dead_FX(int n)
    {
        switch (n)
        {
            case 0:
                play(0);
                break;
            case 1:
                play(1);
                break;
            case 2:
                play(2);
                break;
            default:
                break;
        }
    }

    void play(int n)
    {
        if (_ps != null && _ps.Length > n && _ps[n])
        {
            _ps[n].gameObject.SetActive(false);
            // Parenting to this object's parent with a zeroed local pose puts the effect at the
            // parent's origin; clearing the parent afterwards keeps that world pose while freeing
            // it from the hierarchy.
            _ps[n].transform.parent = transform.parent;
            _ps[n].transform.localPosition = Vector3.zero;
            _ps[n].transform.localRotation = Quaternion.identity;

            _ps[n].transform.parent = null;
            _ps[n].gameObject.SetActive(true);
            _ps[n].Play();
        }
    }
}
