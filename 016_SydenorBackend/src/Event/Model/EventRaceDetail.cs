/*
 * A race event detail; it adds nothing and passes its contract straight to EventDetail.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.Training.Riders.Settings;

namespace Sydenor.Backend.Event.Model
{
    public class EventRaceDetail : EventDetail
    {
        public EventRaceDetail(EventDetailContractData container) : base(container) { }
    }
}
