/*
 * Moves a fireball down the steps. Every half second it hops from its current step to a randomly
 * chosen lower-left or lower-right step, and it hurts the player character on contact. When no
 * neighbouring step lies lower, it switches to falling: LateUpdate drives an arc and then a drop,
 * both shifted by the scenario's per-frame scroll. It destroys itself when disabled, when it falls
 * below the play area, or, unless character 17 is selected, when a step it needs is gone.
 */
using UnityEngine;

public partial class Fireball : MonoBehaviour
{

    private bool done = false;
    /// <summary>
    /// Seconds per hop; also scales the falling speed.
    /// </summary>
    private const float maxMoveTime = 0.5f;
    private float moveTime;

    public Step currentStep;
    public Vector3 currentPos;
    public bool overridePos;
    public Step nextStep;
    public Transform instance;
    public AnimationCurve jumpAnim;

    private bool falling = false;
    private bool fallingSide = false;
    private Vector3 fallingOrigin, fallingDest;

    /// <summary>
    /// The previous frame's y. Starting at 100 makes the first frame count as coming from above the
    /// pass line.
    /// </summary>
    private float prePos = 100;

    private void OnEnable()
    {
        done = false;
        falling = false;
        prePos = 100;
    }

    private void OnDisable() {
		// Disabling counts as removal; the object is destroyed, not kept for reuse.
		Destroy(this.gameObject);
	}

	void Update() {
		moveTime -= Time.deltaTime;
		if(moveTime < 0 && !falling) {
            if(nextStep != null)
            {
                currentStep = nextStep;
                overridePos = false;
            }
			bool half = Random.value < 0.5f;
			moveTime = maxMoveTime;

			// Fall target: one row below and half a horizontal spacing to the side that
			// fallingSide currently holds.
			fallingDest = currentStep.GetPos(false) + Vector3.up * -Scenario.vDist + Vector3.right * Scenario.hDist * (fallingSide ? 0.5f : -0.5f);
			fallingOrigin = currentStep.GetPos(false);
			// It falls when each lower neighbour is missing, has no instance, or sits higher than
			// the fireball. Otherwise it takes dleft half the time and dright the rest, with dleft
			// as the fallback.
			if ((currentStep.dleft == null || currentStep.dleft.instance == null || currentStep.dleft.GetPos(false).y > transform.position.y)
				&& (currentStep.dright == null || currentStep.dright.instance == null || currentStep.dright.GetPos(false).y > transform.position.y)) {
				falling = true;
				fallingSide = Random.value < 0.5f;
			} else if (half && currentStep.dleft != null && currentStep.dleft.instance != null) {
				nextStep = currentStep.dleft;
			} else if (currentStep.dright != null && currentStep.dright.instance != null) {
				nextStep = currentStep.dright;
			} else {
                nextStep = currentStep.dleft;
			}
		}

		if (nextStep != null) {
			// A chosen step above the fireball also starts a fall.
			if (nextStep.GetPos(false).y > transform.position.y) {
				falling = true;
				fallingSide = (Random.value < 0.5f);
			}
		}

		if (Control.characterIndex.content != 17) {
			if(currentStep == null || nextStep == null || currentStep.instance == null || nextStep.instance == null) {
				Destroy(this.gameObject);
				return;
			}
		}

		Vector3 current = currentStep.GetPos(false);
		if (overridePos)
			current = currentPos;
		bool flip = false;
		if (!falling) {
			Vector3 next = nextStep.GetPos(false);
			flip = current.x > next.x;
			// jump runs from 0 to 1 over a hop. x moves linearly, while the curve blends y between
			// next (0) and current (1); curve values above 1 lift the fireball above its start
			// height.
			float jump = 1f - moveTime / maxMoveTime;
			float x = Mathf.Lerp(current.x, next.x, jump);
			float jumpEval = jumpAnim.Evaluate(jump);
			float y = Mathf.LerpUnclamped(next.y, current.y, jumpEval);
			transform.position = new Vector3(x, y, 0f);
		} else {
			flip = !fallingSide;
		}


		// Pass line two units above the character. The sound plays on the frame the fireball
		// crosses it going down within the horizontal limits.
		float bestHeight = Control.instance.character.transform.position.y + 2;
		if(prePos > bestHeight) {
			if(transform.position.y <= bestHeight) {
                if (Mathf.Abs(transform.position.x) <= Scenario.limitX) {
                    MelvovexAudio.WEvent("fireball_pass");
                }
			}
		}
		prePos = transform.position.y;

		if (!flip) {
			if (transform.localScale.x < 0f)
				transform.localScale = Vector3.one;
		}
		if (flip) {
			if (transform.localScale.x > 0f)
				transform.localScale = new Vector3(-1f, 1f, 1f);
		}

		// Spins 600 degrees per second in the negative z direction.
		instance.transform.localRotation = instance.transform.localRotation * Quaternion.Euler(0f, 0f, Time.deltaTime * -600f);

		Vector3 position = Control.instance.character.transform.position + Vector3.up * 0.5f;
		float distance = 0.5f;
		// done limits the hit to once per enable.
		if (!done && !Control.instance.fail) {
			if (Mathf.Abs(position.x - instance.transform.position.x) < distance) {
				if (Mathf.Abs(position.y - instance.transform.position.y) < distance) {
					done = true;
					Control.instance.Hurt();
				}
			}
		}
	}

	private void LateUpdate() {
		// Both fall points follow the scenario scroll every frame, even before a fall starts.
		fallingOrigin += Scenario.instance.lastDeltaMove;
		fallingDest += Scenario.instance.lastDeltaMove;
		if (falling) {
			// While moveTime is still positive, the fall follows an arc like a hop. After that it
			// drops faster as moveTime goes further negative: at -0.5 the vertical factor is
			// (-1.5)·0.9·2 = -2.7 times vDist/maxMoveTime per second.
			if (moveTime > 0) {
				Vector3 current = fallingOrigin;
				Vector3 next = fallingDest;
				float jump = 1f - moveTime / maxMoveTime;
				float x = Mathf.Lerp(current.x, next.x, jump);
				float jumpEval = jumpAnim.Evaluate(jump);
				float y = Mathf.LerpUnclamped(next.y, current.y, jumpEval);
				transform.position = new Vector3(x, y, 0f);
			} else {
				transform.position += Scenario.instance.lastDeltaMove;
				transform.position += Vector3.up * Time.deltaTime * (Scenario.vDist / maxMoveTime) * (moveTime - 1f) * 0.9f * 2f;
				transform.position += Vector3.right * Time.deltaTime * (Scenario.hDist * (fallingSide ? 0.5f : -0.5f) / maxMoveTime);
			}
		}
		if (transform.position.y < -Scenario.limitY - 3f) {
			Destroy(this.gameObject);
		}
	}
}
