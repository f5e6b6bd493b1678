/*
 * Debounces text input. Each change stores the value and restarts a coroutine that waits
 * delaySeconds and then passes the latest value to the callback. The callback therefore fires once
 * typing pauses for the full delay. Initialize sets the delay and callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Sydenor.UI.Common
{
    public class InputFieldDebouncer : MonoBehaviour
    {
        private float delaySeconds;
        private UnityAction<string> callback;

        private Coroutine debounceCoroutine;
        private string currentValue;
        
        public void Initialize(float delayInSeconds, UnityAction<string> actionCallback)
        {
            delaySeconds = delayInSeconds;
            callback = actionCallback;
        }

        public void OnInputValueChanged(string value)
        {
            currentValue = value;
            
            // Stopping the pending wait is what drops the earlier values, so only the last value
            // in a burst is delivered.
            if (debounceCoroutine != null)
                StopCoroutine(debounceCoroutine);
            debounceCoroutine = StartCoroutine(DebouncedInput());
        }

        private IEnumerator DebouncedInput()
        {
            yield return new WaitForSeconds(delaySeconds);
            callback?.Invoke(currentValue);
            debounceCoroutine = null;
        }
    }
}
