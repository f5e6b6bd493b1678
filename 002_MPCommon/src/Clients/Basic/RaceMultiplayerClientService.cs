/*
 * Adds race split sending to the route client service. SendSplits first asks the worker for a
 * split index and, when it is zero or more, sends a request for that split's results. It then
 * fills a pooled SplitResultsMessage from the worker and sends it only if it holds data. Both
 * messages come from the serializer's message pool and carry the connection's protocol version.
 */
using System;
using MPCommon.Buffer;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using MPCommon.Monitoring;

namespace MPCommon.Clients.Basic;

public class RaceMultiplayerClientService : RouteMultiplayerClientService
{
    private readonly IMpLogger logger;
    private readonly IOnlineRaceClientWorker clientWorker;
    private readonly MPNetSerializer serializer;
    private readonly ConnectionInfo connectionInfo;

    public RaceMultiplayerClientService(ConnectionInfo connectionInfo, IMpLogger logger, IMpMonitor monitor, MPNetSerializer serializer,
        IOnlineRaceClientWorker clientWorker, RiderInfoSendingBuffer riderInfoSendingBuffer, IMultiplayerStateContainer stateContainer,
        bool watchMode)
        : base(connectionInfo, logger, monitor, serializer, clientWorker, riderInfoSendingBuffer, stateContainer, watchMode)
    {
        this.serializer = serializer;
        this.clientWorker = clientWorker;
        this.logger = logger;
        this.connectionInfo = connectionInfo;
    }

    public override void SendSplits(INetClientController? netClientController)
    {
        if(netClientController == null)return;
        
        // A negative index means the worker has no split to request.
        var index = clientWorker.RequestSplitResults();
        // Also request split without results
        if (index >= 0)
        {
            SplitResultsRequest(netClientController, index);
        }
        
        var msg = serializer.MessagePool.Get<SplitResultsMessage>();
        clientWorker.FillSplitResults(msg);
        // An empty results message is not sent.
        if (!msg.IsEmpty)
        {
            netClientController.SendSplitResult(serializer, msg, connectionInfo.ProtocolVersion);
            logger.Debug("Split results sent, split {SplitIndex}", msg?.Index);
            msg.Recycle();
        }
    }
       
    /// <summary>
    /// Takes a request from the pool, sets the split index and sends it over the given controller.
    /// </summary>
    private void SplitResultsRequest(INetClientController netClientController, short index)
    {
        var msg = serializer.MessagePool.Get<SplitResultsRequestMesage>();   
        msg.Index = index;
        netClientController.SendSplitResultRequest(serializer, msg, connectionInfo.ProtocolVersion);
        logger.Debug("Split results request sent, split {SplitIndex}", msg.Index);
    }

}
