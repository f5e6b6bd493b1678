/*
 * Unity component that raises GracefulExit with the reason "quit" when Unity reports the
 * application quitting.
 */
using System;
using UnityEngine;

namespace Sydenor.Backend.Sys
{
    public class AppExitObserver : MonoBehaviour
    {
        public event Action<string> GracefulExit;

        void OnApplicationQuit()
        {
            GracefulExit?.Invoke("quit");
        }
    }
}
