/*
 * Gives each particle slot a colour sampled from a skinned mesh's texture. Setup precomputes one
 * colour per slot and sets up nested instances. A manager then calls LateUpdateObject each frame
 * to stamp those colours onto the live particles. Setup must run before the first late update,
 * since the particle buffer is created there.
 */
using UnityEngine;

public class FX_Gibz_Color : MonoBehaviour, ILateUpdated, IMonobehaviour
{
    private SkinnedMeshRenderer _rend;
    [SerializeField] protected ParticleSystem _ps;
    [SerializeField] protected Texture2D _tex;

    private ParticleSystem.Particle[] particles;
    private int size;
    private Color[] particleColors;

    private Mesh mesh;
    private bool isParent;

    private FX_Gibz_Color[] childFxGibzColors;

    public ParticleSystem Ps
    {
        get { return _ps; }
    }

    public bool IsActive
    {
        get
        {
            // Unity's object-to-bool conversion, so this turns false once the component is
            // destroyed.
            return (bool)this;
        }
    }

    protected FX_Gibz_Color[] ChildFxGibzColors
    {
        get
        {
            if (childFxGibzColors == null)
            {
                // The result includes this component itself, which Setup skips.
                childFxGibzColors = GetComponentsInChildren<FX_Gibz_Color>();
            }
            return childFxGibzColors;
        }
    }

    public void Setup(SkinnedMeshRenderer rend, bool isParent)
    {
        _rend = rend;
        this.isParent = isParent;
        size = _ps.main.maxParticles;
        particles = new ParticleSystem.Particle[size];
        mesh = _rend.sharedMesh;
        particleColors = new Color[size];
        for (int i = 0; i < size; i++)
        {
            float h, s, v;
            float brightestValue = 0;

            Color particleColor;
            // Takes five random UV samples and keeps the brightest by HSV value. If all five have
            // value 0, the slot keeps the default transparent black.
            for (int j = 0; j < 5; j++)
            {
                int uvIndex = Mathf.FloorToInt(Random.Range(0, mesh.uv.Length));
                // UV (0.5, 0.25) on a 256×256 texture reads pixel (128, 64).
                particleColor = _tex.GetPixel((int)(_tex.width * mesh.uv[uvIndex].x), (int)(_tex.height * mesh.uv[uvIndex].y));
                Color.RGBToHSV(particleColor, out h, out s, out v);
                if (v > brightestValue)
                {
                    brightestValue = v;

                    particleColors[i] = particleColor;
                }
            }
        }

        for (int i = 0, iMax = ChildFxGibzColors.Length; i < iMax; i++)
        {
            if (ChildFxGibzColors[i] != this)
            {
                ChildFxGibzColors[i].Setup(rend, false);
            }
        }
    }

    #region IMonobehaviour
    void OnEnable()
    {
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.RegisterLateUpdateObject(this);
        }
    }

    void OnDisable()
    {
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.UnregisterLateUpdateObject(this);
        }
    }
    #endregion

    #region ILateUpdate
    public void LateUpdateObject()
    {
        // Colours are matched by buffer index, so a particle's colour comes from its slot.
        int count = _ps.GetParticles(particles);
        for (int i = 0; i < count; i++)
        {
            particles[i].startColor = particleColors[i];
        }

        _ps.SetParticles(particles, count);
    }
    #endregion
}
