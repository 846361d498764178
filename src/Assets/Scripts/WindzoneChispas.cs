/*
 * Drifts toward a random point within the horizontal limits and y from -3 to 5, choosing a new
 * point when the timer runs out; a negative draw picks again next frame.
 */
using UnityEngine;

public class WindzoneChispas : MonoBehaviour
{

    float time = 0;
    Vector3 target;
    Vector3 force = Vector3.zero;

    void Update()
    {
        time -= Time.deltaTime;
        if(time < 0)
        {
            time = Random.Range(-3f, 6f);
            target = new Vector3(Random.Range(-Scenario.limitX, Scenario.limitX), Random.Range(-3f, 5f), 0);

        }

        // Force eases toward the remaining offset, so speed changes smoothly.
        force = Vector3.Lerp(force, target - transform.position, Time.deltaTime/2);
        transform.position += force * Time.deltaTime;
    }
}
