/*
 * Race main-rider data built from the event with the base class's finish result, stamping
 * FinishPacketTimeStamp with the current clock on every poll while the rider is at the finish.
 */
using MPCommon.Messages;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Event
{
    public class RaceEventMainRiderDataAdapter : EventMainRiderDataAdapter
    {
        public RaceEventMainRiderDataAdapter(IMultiplayerEvent<IMultiplayerRider> eventTraining) : base(eventTraining)
        {
        }
        
        public override RiderRuntimeData GetMainRiderRuntimeData()
        {
            var runtimeData = eventTraining.CreateOnlineRaceRuntimeData(eventFinishResult);

            if (eventTraining.MainRider.IsAtFinish)
            {
                FinishPacketTimeStamp = Clock.Now;
            }

            return runtimeData;
        }
    }
}
