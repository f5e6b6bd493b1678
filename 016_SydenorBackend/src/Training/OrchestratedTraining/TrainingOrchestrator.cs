/*
 * Runs the controllers of one training at a time through a fixed lifecycle. StartTraining hands
 * over the controller map and lifecycle lists. Each Update first waits until every preparable is
 * done, raising PreparationCompleted once with the outcome. After that it runs the queued
 * updatables one after another and then every updatable. EndTraining, also reached through
 * Dispose, calls the endables, disposes the disposables, and clears all collections and event
 * handlers so a new training can start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public class TrainingOrchestrator : IDisposable
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private Dictionary<Type, IOrchestratedController> typeToController = new();
        private List<IOrchestratedPreparable> preparables = new();
        private Queue<IOrchestratedQueuedUpdatable> queuedUpdatables = new();
        private List<IOrchestratedUpdatable> updatables = new();
        private List<IOrchestratedEndable> endables = new();
        private List<IDisposable> disposables = new();

        public bool IsActive { get; private set; }
        public event Action<OrchestratedPreparationStatus> PreparationCompleted;

        private CancellationToken cancellationToken;
        private bool isPrepared;

        /// <summary>
        /// The collections are stored as given, not copied, so EndTraining later clears the
        /// caller's own instances.
        /// </summary>
        public void StartTraining(Dictionary<Type, IOrchestratedController> typeToController, List<IOrchestratedPreparable> preparables, Queue<IOrchestratedQueuedUpdatable> queuedUpdatables, List<IOrchestratedUpdatable> updatables, List<IOrchestratedEndable> endables, List<IDisposable> disposables, CancellationToken cancellationToken)
        {
            if (IsActive)
            {
                throw new InvalidOperationException(
                    "Training is already active. End the current training before starting a new one.");
            }

            // isPrepared is reset so the next Update runs the preparation check again for the new
            // set of preparables.
            IsActive = true;
            isPrepared = false;

            this.typeToController = typeToController;
            this.preparables = preparables;
            this.queuedUpdatables = queuedUpdatables;
            this.updatables = updatables;
            this.endables = endables;
            this.disposables = disposables;
            this.cancellationToken = cancellationToken;
        }

        public void Update()
        {
            if (!IsActive)
            {
                return;
            }

            if (!TryPrepared())
            {
                return;
            }

            // The queue runs before the per-tick updatables in every prepared tick.
            QueuedUpdate();

            for (var i = 0; i < updatables.Count; i++)
            {
                updatables[i].OrchestratedUpdate();
            }
        }

        public void Dispose()
        {
            EndTraining();
        }

        public void EndTraining()
        {
            if (!IsActive)
            {
                return;
            }

            // IsActive is cleared first, so a call to EndTraining from inside an endable or
            // disposable returns at once.
            IsActive = false;

            foreach (IOrchestratedEndable endable in endables)
            {
                endable.OrchestratedEnd();
            }

            foreach (var disposable in disposables)
            {
                disposable.Dispose();
            }

            typeToController.Clear();
            preparables.Clear();
            queuedUpdatables.Clear();
            updatables.Clear();
            endables.Clear();
            disposables.Clear();
            // Handlers are dropped at the end of each training, so subscribers must subscribe
            // again for the next one.
            PreparationCompleted = null;
        }

        public T RequireController<T>() where T : IOrchestratedController
        {
            T controller = TryGetController<T>();
            if (controller == null)
            {
                throw new Exception($"Controller of type {typeof(T)} is required but not found.");
            }
            return controller;
        }

        /// <summary>
        /// Lookup is by exact registered type key. TryFindFirstController instead returns the first
        /// value assignable to T, in dictionary order.
        /// </summary>
        public T TryGetController<T>() where T : IOrchestratedController
        {
            if (typeToController.TryGetValue(typeof(T), out IOrchestratedController controller))
            {
                return (T)controller;
            }
            return default;
        }

        public T TryFindFirstController<T>() where T : IOrchestratedController
        {
            foreach (IOrchestratedController controller in typeToController.Values)
            {
                if (controller is T result)
                {
                    return result;
                }
            }
            return default;
        }

        private bool TryPrepared()
        {
            if (isPrepared)
            {
                return true;
            }
            // Cancellation is honoured only before preparation finishes. Handlers are told
            // Cancelled before EndTraining removes them.
            if (cancellationToken.IsCancellationRequested)
            {
                Log.Info("Preparation cancelled.");
                ExceptionUtils.SafeInvoke(PreparationCompleted, handler => handler(OrchestratedPreparationStatus.Cancelled));
                EndTraining();
                return false;
            }
            
            foreach (IOrchestratedPreparable preparable in preparables)
            {
                // Any status other than Idle, Success or Preparing counts as failure. The first
                // such preparable's status is reported and the training ends.
                if (preparable.PreparationStatus != OrchestratedPreparationStatus.Idle
                    && preparable.PreparationStatus != OrchestratedPreparationStatus.Success
                    && preparable.PreparationStatus != OrchestratedPreparationStatus.Preparing)
                {
                    Log.Warn("Preparation failed. Preparable: {Preparable}, Result: {Result}", preparable, preparable.PreparationStatus);
                    ExceptionUtils.SafeInvoke(PreparationCompleted, handler => handler(preparable.PreparationStatus));
                    EndTraining();
                    return false;
                }
            }

            // Idle does not block, so preparation finishes once no preparable is still in
            // Preparing.
            if (preparables.Any(p => p.PreparationStatus == OrchestratedPreparationStatus.Preparing))
            {
                return false;
            }

            // Clearing the list makes later ticks return at the isPrepared check without polling
            // preparables again.
            preparables.Clear();
            isPrepared = true;
            ExceptionUtils.SafeInvoke(PreparationCompleted, handler => handler(OrchestratedPreparationStatus.Success));
            return true;
        }

        private void QueuedUpdate()
        {
            if (queuedUpdatables.Count == 0)
            {
                return;
            }
            bool finished;
            do
            {
                // The front item runs until it reports it is finished. For example, with queue [A,
                // B], if A returns true it is removed and B runs in the same tick. If B returns
                // false, B stays at the front and runs again next tick.
                finished = queuedUpdatables.Peek().OrchestratedQueuedUpdate();
                if (finished)
                {
                    if (0 < queuedUpdatables.Count)
                    {
                        queuedUpdatables.Dequeue();
                    }
                }
            } while (finished && 0 < queuedUpdatables.Count);
        }
    }
}
