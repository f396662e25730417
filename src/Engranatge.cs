/*
 * Spins its transform about the Z axis at 60 × speed degrees per second while rotate is set, and
 * only during Gameplay.
 */
using UnityEngine;

public class Engranatge : MonoBehaviour
{
	public float speed = 1f;
	private float baseSpeed = 60f;

    public bool rotate = false;

	void Update()
    {
        if (AppManager.Instance.state != AppManager.AppState.Gameplay) {
            return;
        }

		if (rotate) {
			// For example, speed 0.5 gives 30 degrees per second.
			transform.Rotate(new Vector3 (0f, 0f, baseSpeed*speed*Time.deltaTime));
		}
	}
}
