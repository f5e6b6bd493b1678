/*
 * Exposes a RidersUpdateResolver's priority-rider settings as inspector fields and writes edits
 * back every frame. Init must run first to load the current values; until then Update does
 * nothing.
 */
using Sydenor.Backend.Training;
using Sydenor.UI.Training.AR;
using UnityEngine;

namespace Sydenor.UI.Training
{
    public class PriorityRidersDebugController : MonoBehaviour
    {
        [Range(1, 500)]
        public int MaxPriorityRiders;

        public bool StartOrder;
        
        [Range(1, 20f)]
        public double BinLength;
        
        [Range(1, 50)]
        public int BinCapacity;
        
        RidersUpdateResolver updateResolver;
        TrainingARController arController;
        
        public void Init(RidersUpdateResolver updateResolver)
        {
            this.updateResolver = updateResolver;
            StartOrder = updateResolver.AllowStartOrder;
            MaxPriorityRiders = updateResolver.PriorityRidersResolver.MaximumRiderCount;
            BinLength = updateResolver.PriorityRidersResolver.BinLength;
            BinCapacity = updateResolver.PriorityRidersResolver.BinCapacity;
        }


        void Update()
        {
            if (updateResolver == null)
            {
                return;
            }

            if (updateResolver.AllowStartOrder != StartOrder)
            {
                // The flag is pushed only when it differs and a TrainingARController sits on the
                // same GameObject. The component is cached once found; without one, the change is
                // retried each frame.
                if (arController != null || TryGetComponent(out arController))
                {
                    updateResolver.AllowStartOrder = StartOrder;
                    arController.AllowStartOrder = StartOrder;
                }
            }
            
            // These are written every frame regardless of change, so inspector values override any
            // change made to the resolver elsewhere.
            updateResolver.PriorityRidersResolver.MaximumRiderCount = MaxPriorityRiders;
            updateResolver.PriorityRidersResolver.BinLength = BinLength;
            updateResolver.PriorityRidersResolver.BinCapacity = BinCapacity;
        }

    }
}
