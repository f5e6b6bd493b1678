/*
 * Extends the route message handler with race splits. Incoming split results go to the worker,
 * which also fills a riders info request with rider ids. That request is sent back through the
 * client service only when it lists any ids. Runtime data is passed to the base class's internal
 * handler.
 */
using System;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using MPCommon.Monitoring;
namespace MPCommon.Clients.Basic;

public class RaceMultiplayerMessageHandler : RouteMultiplayerMessageHandler
{
    private readonly IOnlineRaceClientWorker clientWorker;
    private readonly IMpLogger mpLogger;
    private readonly IMultiplayerClientService clientService;

    public RaceMultiplayerMessageHandler(IMpLogger mpLogger, IMpMonitor? mpMonitor, IMultiplayerStateContainer stateContainer,
        ConnectionInfo connectionInfo, IOnlineRaceClientWorker clientWorker, IMultiplayerClientService clientService)
        : base(mpLogger, mpMonitor, stateContainer, connectionInfo, clientWorker, clientService)
    {

        this.clientWorker = clientWorker;
        this.mpLogger = mpLogger;
        this.clientService = clientService;
    }

    public override void OnSplitResults(INetClientController? clientController, SplitResultsMessage msg)
    {
        // The null-conditional operators let this log line tolerate a null message or a null
        // results list.
        mpLogger.Debug("Received split result {SplitIndex} of riders count {RidersCount}", 
            msg?.Index, msg?.Results?.Count);

        var reqMsg = new RidersInfoRequestMessage();
        clientWorker.UpdateSplitResults(msg, reqMsg);
        if (reqMsg.HasRiderIds)
        {
            // SendRidersInfoRequest can still drop the request when not connected or when the
            // timeout has not passed.
            clientService.SendRidersInfoRequest(clientController, reqMsg);
        }
    }
    
    public override void OnRidersRuntimeData(INetClientController? clientController, RidersRuntimeDataMessage? msg)
    {
        OnRidersRuntimeDataInternal(clientController, msg);
    }
    
}
