/*
 * Holds the controllers of an orchestrated training, grouped by role: queued and per-frame
 * updatables, preparables, endables and disposables. It also keeps a lookup that finds each
 * controller by its type.
 */
using Sydenor.Backend.Training.OrchestratedTraining;
using System;
using System.Collections.Generic;

namespace Sydenor.UI.Training.OrchestratedTraining
{
    public class TrainingOrchestratorControllerBundle
    {
        public Queue<IOrchestratedQueuedUpdatable> QueuedUpdatables { get; } = new();
        public List<IOrchestratedUpdatable> Updatables { get; } = new();
        public Dictionary<Type, IOrchestratedController> TypeToController { get; } = new();
        public List<IOrchestratedPreparable> Preparables { get; } = new();
        public List<IOrchestratedEndable> Endables { get; } = new();
        public List<IDisposable> Disposables { get; } = new();
    }
}
