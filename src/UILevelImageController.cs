/*
 * Controls one level icon. SetGrayscale switches its material between grey and colored, stopping
 * the idle particle effect when grey and restarting it from a clear state when colored. PlayShowFX
 * replays a one-shot effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelImageController : MonoBehaviour {
	//Inspector.
	[SerializeField] protected Image levelImage = null;
	[SerializeField] protected ParticleSystem showFxParticleSystem = null;
	[SerializeField] protected ParticleSystem activeIdleFxParticleSystem = null;
	
	[SerializeField] protected Material activeIconMaterial = null;

	public void PlayShowFX() {
		if (this.showFxParticleSystem) {
			this.showFxParticleSystem.Clear();
			this.showFxParticleSystem.Play();
		}
	}

	public void SetGrayscale(bool isGrayscale) {
		if (isGrayscale) {
			SpritesData.Instance.SetupGrayscale(this.levelImage);
			if (this.activeIdleFxParticleSystem && this.activeIdleFxParticleSystem.isPlaying) {
				this.activeIdleFxParticleSystem.Stop();
			}
		} else {
			SpritesData.Instance.SetupColored(this.levelImage, this.activeIconMaterial);

			// The isPlaying check keeps repeated coloring from restarting an idle effect that is
			// already running.
			if (this.activeIdleFxParticleSystem && this.activeIdleFxParticleSystem.isPlaying == false) {
				this.activeIdleFxParticleSystem.Clear();
				this.activeIdleFxParticleSystem.Play();
			}
		}
	}
}
