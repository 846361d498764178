/*
 * Hurts the character at most once when it comes within 0.5 on both axes of this spikeball, with
 * the test centered 0.5 above the character's position.
 */
using UnityEngine;

public class Spikeball : MonoBehaviour
{
	/// <summary>
	/// Once set, later Check calls return at once, so one spikeball hurts only once.
	/// </summary>
	private bool done = false;

	public void Check()
	{
		if(done){ return; }

		// Spikeballs two or more rows above the player row are skipped before any distance test.
		if(transform.position.y >= Scenario.playerHeight + Scenario.vDist * 2)
		{
			return;
		}

		Vector3 host = Control.instance.character.transform.position + Vector3.up * 0.5f;
		float dist = 0.5f;	

		// Nothing happens while the control is already in its failed state.
		if(!done && !Control.instance.fail)
		{
			if(Mathf.Abs(host.x - transform.position.x) < dist)
			{
				if(Mathf.Abs(host.y - transform.position.y) < dist)
				{
					done = true;
					Control.instance.Hurt();
				}
			}
		}
	}
}
