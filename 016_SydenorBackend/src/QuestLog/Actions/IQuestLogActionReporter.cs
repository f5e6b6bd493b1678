/*
 * Reports an app action to the quest log asynchronously, with optional cancellation.
 */
using SoldeTia.Bff.Model.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.QuestLog.Actions
{
    public interface IQuestLogActionReporter
    {
        Task ReportAsync(AppAction action, CancellationToken ct = default);
    }
}
