/*
 * Makes the star animation clip call RandomizePosition at its start, adding that event only when
 * the clip has none, so repeated Awake calls don't duplicate it. Each call moves both stars to a
 * random height from -110 to 125 and keeps their x.
 */
using UnityEngine;

namespace Sydenor.UI.Workout.Common.LoadingIndicator
{
    public class LoadingIndicatorStarManager : MonoBehaviour
    {
        public Animation Animation;
        public Transform Star1;
        public Transform Star2;

        void Awake()
        {
            if (Animation.clip.events.Length == 0)
            {
                var animationEvent = new AnimationEvent();
                animationEvent.functionName = "RandomizePosition";
                Animation.clip.AddEvent(animationEvent);
            }
        }

        public void RandomizePosition()
        {
            Star1.localPosition = new Vector3(Star1.localPosition.x, Random.Range(-110, 126), 0);
            Star2.localPosition = new Vector3(Star2.localPosition.x, Random.Range(-110, 126), 0);
        }
    }
}
