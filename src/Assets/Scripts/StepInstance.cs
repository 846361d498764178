/*
 * Component on a pooled step object that draws the Step assigned to orig. Assigning a non-null
 * orig runs Setup, which picks the sprites from the current Scenario background. OnDisable clears
 * orig, which stops the subclasses' Update from animating a step that is no longer shown.
 */
using UnityEngine;

public class StepInstance : MonoBehaviour {
	private Step m_orig;
	private SpriteRenderer rend;
	private SpriteRenderer[] rendBreak;
	public Step orig {
		get
		{
			return m_orig;
		}
		set
		{
			m_orig = value;
			if (value != null)
			{
				Setup();
			}
		}
	}
    /// <summary>
    /// Renderers are cached on the first call only, so rendBreak exists only if the first Step
    /// bound to this object was a Break step.
    /// </summary>
    public virtual void Setup() {
		if (rend == null) {
			rend = GetComponent<SpriteRenderer>();
			if (orig.special == Level.Special.Break) {
				rendBreak = new SpriteRenderer[transform.childCount];
				for (int r = 0; r < transform.childCount; r ++) {
					rendBreak[r] = transform.GetChild(r).GetComponent<SpriteRenderer>();
				}
			}
		}
		Sprite spr = null;
		switch (orig.special) {
			case Level.Special.None:
				spr = orig.solid ? Scenario.instance.background.solid : Scenario.instance.background.cloud;
				break;
			case Level.Special.Spike:
				spr = Scenario.instance.background.spike;
				break;
			case Level.Special.Phase:
				spr = Scenario.instance.background.wink;
				break;
			case Level.Special.Trap:
				spr = Scenario.instance.background.solid;
				break;
			case Level.Special.Break:
				// Break steps hide the main sprite and give each child its matching breakable
				// sprite.
				spr = null;
				for (int r = 0; r < transform.childCount; r ++) {
					rendBreak[r].sprite = Scenario.instance.background.breakable[r];
				}
				break;
		}
		rend.sprite = spr;
		// Children are reset because StepInstance_Broken moves and rotates them while falling.
		for (int i = 0; i < transform.childCount; i ++) {
			transform.GetChild(i).localPosition = Vector3.zero;
			transform.GetChild(i).localRotation = Quaternion.identity;
		}
	}
	public virtual void OnDisable() {
		orig = null;
	}
}
