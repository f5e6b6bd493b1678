// Stand-in for UnityEngine.MonoBehaviour (the engine): a script component. Its Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy and OnApplicationQuit methods, of any
// access, are found by reflection and called by the stand-in's object model and EngineLoop at the
// moments the engine calls them; coroutines and Invoke run on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messageMethods = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;
        // OnEnable has been called and OnDisable not since.
        internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.Stop();
        }

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0f)
                throw new ArgumentException("InvokeRepeating: repeat rate must be greater than 0");
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);

        internal override void OnGameObjectActivated()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.behaviours.Add(this);
                SendEngineMessage("Awake");
            }
            if (enabled && !live && !isDestroyed && gameObject.activeInHierarchy)
            {
                live = true;
                SendEngineMessage("OnEnable");
            }
        }

        // The engine stops an object's coroutines when it is deactivated, not when it is disabled.
        internal override void OnGameObjectDeactivated()
        {
            if (live)
            {
                live = false;
                SendEngineMessage("OnDisable");
            }
            EngineLoop.StopCoroutines(this);
        }

        internal override void OnEnabledChanged()
        {
            if (!awoken || isDestroyed || !gameObject.activeInHierarchy)
                return;
            if (enabled && !live)
            {
                live = true;
                SendEngineMessage("OnEnable");
            }
            else if (!enabled && live)
            {
                live = false;
                SendEngineMessage("OnDisable");
            }
        }

        internal override void OnEngineDestroy()
        {
            if (live)
            {
                live = false;
                SendEngineMessage("OnDisable");
            }
            if (awoken)
                SendEngineMessage("OnDestroy");
            EngineLoop.StopCoroutines(this);
            EngineLoop.CancelInvoke(this, null);
            EngineLoop.behaviours.Remove(this);
        }

        // Calls the named parameterless method; an exception is logged, as the engine does, and a
        // returned IEnumerator runs as a coroutine. False when there is no such method.
        internal bool SendEngineMessage(string methodName) => Call(FindMessageMethod(GetType(), methodName, 0), null);

        // SendMessage: the method taking the value, or else the parameterless one.
        internal bool SendEngineMessage(string methodName, object value) =>
            Call(FindMessageMethod(GetType(), methodName, 1), new[] { value }) ||
            Call(FindMessageMethod(GetType(), methodName, 0), null);

        private bool Call(MethodInfo method, object[] parameters)
        {
            if (method == null)
                return false;
            try
            {
                if (method.Invoke(this, parameters) is IEnumerator routine)
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        private static MethodInfo FindMessageMethod(Type type, string methodName, int parameterCount)
        {
            var key = (type, methodName + "/" + parameterCount);
            if (messageMethods.TryGetValue(key, out var found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == parameterCount && !method.IsAbstract && !method.ContainsGenericParameters)
                    {
                        found = method;
                        break;
                    }
                }
            }
            messageMethods[key] = found;
            return found;
        }

        private System.Threading.CancellationTokenSource destroyTokenSource;

        // Cancelled when this behaviour is destroyed; already cancelled once it has been.
        public System.Threading.CancellationToken destroyCancellationToken
        {
            get
            {
                if (destroyTokenSource == null)
                {
                    destroyTokenSource = new System.Threading.CancellationTokenSource();
                    if (isDestroyed)
                        destroyTokenSource.Cancel();
                }
                return destroyTokenSource.Token;
            }
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            destroyTokenSource?.Cancel();
        }
    }
}
