/*
 * Controls the 3D preview of one skin in the shop. IsSelected moves the model to cell3dSelectedZ
 * or back to 0 and tweens its scale between the configured sizes. IsUnlocked switches every
 * textured skinned mesh between a toon and a grayscale shader and starts or stops a looping full
 * turn. cell3dTransform and cell3dModelPrefabInstance are hidden in the inspector and must be
 * assigned before either setter runs.
 */
using UnityEngine;

public class UISkinShopProductCell : MonoBehaviour
{
	[HideInInspector]
	public ESkinType skin;

	public float selectionRangeMin, selectionRangeMax;

	public Vector3 cell3dUnselectedScale = Vector3.one;
	public Vector3 cell3dSelectedScale = Vector3.one * 2f;
	public float cell3dSelectedZ = -500f;

	[HideInInspector]
	public Transform cell3dTransform = null;
	private TweenScale cell3dTweenScale = null;

	/// <summary>
	/// Creates the 0.15 s scale tween on first use and reuses it afterwards.
	/// </summary>
	private TweenScale CachedCell3dTweenScale
	{
		get
		{
			if( cell3dTweenScale == null )
			{
				cell3dTweenScale = UITweener.Begin<TweenScale>( cell3dTransform.gameObject, 0.15f );
			}
			return cell3dTweenScale;
		}
	}

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
			// With the default value, selecting moves the model to z -500 and deselecting returns
			// it to z 0.
			float newZ = isSelected ? cell3dSelectedZ : 0;
			cell3dTransform.localPosition = new Vector3( cell3dTransform.localPosition.x, cell3dTransform.localPosition.y, newZ );

			Vector3 targetScale = isSelected ? cell3dSelectedScale : cell3dUnselectedScale;
			// The target is compared with the tween's current destination, or with the current
			// scale when no tween exists yet, so repeating the same selection does not restart the
			// tween. Starting from the current scale lets an interrupted tween continue without a
			// jump.
			Vector3 to = cell3dTweenScale != null ? CachedCell3dTweenScale.to : cell3dTransform.localScale;
			if (targetScale != to) 
			{
				CachedCell3dTweenScale.from = cell3dTransform.localScale;
				CachedCell3dTweenScale.to = targetScale;
				CachedCell3dTweenScale.ResetToBeginning();
				CachedCell3dTweenScale.PlayForward();
			}
		}
	}

	private bool isSelected;
	private bool isUnlocked;
	public bool IsUnlocked
	{
		get
		{
			return isUnlocked;
		}
		set
		{
			isUnlocked = value;

			if( isUnlocked )
			{
				// enable rotation
				Setup3dModelShader( ShaderWraper.Get( EShaderType.ToonyRegular ) );
				// A 7 s looping turn of 360 degrees about y, starting from the model's current
				// angles.
				UI360RotationTween tween = UITweener.Begin<UI360RotationTween>( cell3dModelPrefabInstance.transform.gameObject, 7f );
				tween.from = cell3dModelPrefabInstance.transform.localEulerAngles;
				tween.to = cell3dModelPrefabInstance.transform.localEulerAngles + new Vector3( 0, 360, 0 );
				tween.style = UITweener.Style.Loop;
			}
			else
			{
				// disable rotation and make locked shader
				Setup3dModelShader( ShaderWraper.Get( EShaderType.CustomGrayScale ) );
				UI360RotationTween tween = cell3dModelPrefabInstance.transform.gameObject.GetComponent< UI360RotationTween >();
				if( tween != null )
				{
					// Disabling the tween stops the spin, and the angles are then reset so a
					// locked model faces forward.
					tween.enabled = false;
				}
				cell3dModelPrefabInstance.transform.localEulerAngles = Vector3.zero;
			}
		}
	}

	[HideInInspector]
	public PrefabInstance cell3dModelPrefabInstance = null;
	private void Setup3dModelShader( Shader shader )
	{
		Renderer[] renderers = cell3dModelPrefabInstance.GetComponentsInChildren< SkinnedMeshRenderer >();
		for( int i = 0; i < renderers.Length; i++ )
		{
            // Only renderers whose material has a main texture get the new shader. Reading
            // material gives each renderer its own material instance, so the shared asset is left
            // unchanged.
            if (renderers[i].material.mainTexture != null)
            {
                renderers[i].material.shader = shader;
            }
		}
	}
}
