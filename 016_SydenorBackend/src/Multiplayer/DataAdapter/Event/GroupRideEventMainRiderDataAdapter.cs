/*
 * Group-ride main-rider data: a prepared event reports Prepared with time zero. While running, a
 * Finished status is turned back to Running unless the rider is at the finish, and the time is
 * event time in milliseconds.
 */
using MPCommon.Messages;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Event
{
    public class GroupRideEventMainRiderDataAdapter : EventMainRiderDataAdapter
    {
        public GroupRideEventMainRiderDataAdapter(IMultiplayerEvent<IMultiplayerRider> eventTraining) : base(eventTraining)
        {
        }
        
        public override RiderRuntimeData GetMainRiderRuntimeData()
        {
            var baseData = base.GetMainRiderRuntimeData();

            if (eventTraining.IsPrepared)
            {
                baseData.Status = RiderStatus.Prepared;
                baseData.Time = 0;
            }
            else
            {
                if (baseData.Status == RiderStatus.Finished && !eventTraining.MainRider.IsAtFinish)
                {
                    baseData.Status = RiderStatus.Running;
                }
                // Converts seconds to milliseconds with truncation: an EventTime of 95.4 gives
                // 95400.
                baseData.Time = (int)(eventTraining.EventTime * 1000);
            }

            return baseData;
        }
    }
}
