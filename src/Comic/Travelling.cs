/*
 * Moves a comic transform from its starting local position to this object's local position over
 * travellingDuration seconds, after waiting secondsToStartTravelling. Progress is the elapsed time
 * remapped from 0..duration to 0..1. The offset is recomputed every frame, so the comic follows
 * this object if it moves. The last assignment snaps the comic onto the target, because the loop
 * exits before progress reaches 1.
 */
using UnityEngine;
using System.Collections;

namespace Comic
{
    public class Travelling : MonoBehaviour
    {
        public Transform comic;
        Vector3 startPosition;
        Vector3 travellingVector;

        public float travellingDuration;
        public float secondsToStartTravelling;

        // Use this for initialization
        void Start()
        {
            startPosition = comic.localPosition;
            StartCoroutine(StartTravelling(secondsToStartTravelling));
        }

        IEnumerator StartTravelling(float startTime)
        {
            yield return new WaitForSeconds(startTime);

            travellingVector = transform.localPosition - startPosition;
            float time = 0;
            float progress = 0;
            // With a duration of 0 the loop is skipped and the comic jumps straight to the target.
            // Example: with 2 seconds, a frame at time 1 places the comic halfway.
            while (time < travellingDuration)
            {
                progress = Utilities.Remap(time, 0, travellingDuration, 0, 1);
                progress = Mathf.Min(progress, 1);
                travellingVector = transform.localPosition - startPosition;
                comic.localPosition = startPosition + travellingVector * progress;
                time += Time.deltaTime;
                yield return null;
            }
            comic.localPosition = transform.localPosition;
        }
    }
}
