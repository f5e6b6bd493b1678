/*
 * Tests a route ride run through a TrainingOrchestrator and the controller the rig builds for a
 * route of a given length. Ride loops pedal the trainer, update the orchestrator and run an engine
 * frame until the rider finishes or a time limit passes. xUnit builds a fresh rig and orchestrator
 * for each test and calls Dispose afterwards, which ends the orchestrator's training before the
 * rig goes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Riders.Checkers;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// A route ride run by its orchestrated controller as the training screen runs it: the
    /// orchestrator updates it every frame while the trainer sends power.
    /// </summary>
    [Collection("EngineLoop")]
    public class RouteTrainingTests : IDisposable
    {
        private readonly TrainingRig rig = new TrainingRig();
        private readonly TrainingOrchestrator orchestrator = new TrainingOrchestrator();

        public void Dispose()
        {
            // Ends the training before the rig is disposed.
            orchestrator.EndTraining();
            rig.Dispose();
        }

        [Fact]
        public void TrainerPowerCarriesTheRiderToTheFinishAndTheRideEnds()
        {
            // A 10-unit route, so 2000 W reaches the finish well within the loop's time limit.
            var controller = rig.Ride(orchestrator, 10);
            var rider = controller.RouteTraining.MainRider;
            int finishes = 0;
            // Counts finish-line events so the test can check the event fires exactly once, not
            // once per frame at the finish.
            rider.FinishLineCrossed += _ => finishes++;

            var clock = Stopwatch.StartNew();
            Assert.True(controller.TryStartTraining());
            // The 5000 ms cap ends the loop even if the rider never reaches the finish.
            while (!rider.IsAtFinish && clock.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
                rig.Pedal(2000);
                orchestrator.Update();
                EngineLoop.RunFrame();
            }

            Assert.True(rider.IsAtFinish);
            Assert.Equal(1, finishes);
            // Compared to 3 decimal places: the rider stops exactly at the route's length.
            Assert.Equal(10, rider.RouteDistance, 3);
            // Ride time must be at least 0.5 s and no more than the wall-clock time the loop took.
            Assert.InRange(controller.RouteTraining.Time, 0.5, clock.Elapsed.TotalSeconds);
            Assert.Equal(2000, rider.PowerBuffer.Maximum);

            Assert.True(controller.TryFinishTraining());
            Assert.Equal(OrchestratedTrainingState.TrainingFinished, controller.State);
            Assert.Equal(TrainingState.Finished, controller.RouteTraining.State);
            // TotalTime is read twice, 20 ms apart, to show it stops growing once the ride is
            // finished.
            var total = controller.RouteTraining.TotalTime;
            Thread.Sleep(20);
            Assert.Equal(total, controller.RouteTraining.TotalTime);
        }

        [Fact]
        public void EachStepRunsOnlyFromItsState()
        {
            var controller = rig.Ride(orchestrator, 1000);

            // Each step succeeds only from the state the previous step left: warmup, then
            // training, then finish, then cooldown.
            Assert.False(controller.TryFinishWarmupTraining());
            Assert.True(controller.TryStartWarmupTraining());
            Assert.False(controller.TryStartTraining());
            Assert.True(controller.TryFinishWarmupTraining());
            Assert.False(controller.TryStartCooldownTraining());
            Assert.True(controller.TryStartTraining());
            // Pausing leaves the ride in its Training state.
            Assert.True(controller.TryPauseTraining());
            Assert.Equal((OrchestratedTrainingState.Training, TrainingState.Paused), (controller.State, controller.RouteTraining.State));
            Assert.True(controller.TryResumeTraining());
            Assert.True(controller.TryFinishTraining());
            Assert.False(controller.TryPauseTraining());
            Assert.True(controller.TryStartCooldownTraining());
            Assert.Equal(OrchestratedTrainingState.Cooldown, controller.State);
        }

        [Fact]
        public void OnlyAnAutomaticPauseResumesWhenTheRiderPedalsAgain()
        {
            var controller = rig.Ride(orchestrator, 1000);
            var moving = false;
            // The fake motion checker reads the captured moving flag on every call, so the test
            // switches the rider between moving and stopped.
            var autoPause = new AutoPauseResumeOrchestratedController(controller,
                Fake.Of<IMotionChecker>(("get_IsActive", _ => moving)));
            Assert.True(controller.TryStartTraining());

            // A stopped rider is paused by the auto-pause controller, and pedalling again resumes
            // it.
            autoPause.OrchestratedUpdate();
            Assert.Equal(TrainingState.Paused, controller.RouteTraining.State);
            moving = true;
            autoPause.OrchestratedUpdate();
            Assert.Equal(TrainingState.Running, controller.RouteTraining.State);

            // Stopped again, the rider resumes by hand, then pauses by hand and pedals.
            moving = false;
            autoPause.OrchestratedUpdate();
            // A manual resume after the automatic pause succeeds.
            Assert.True(controller.TryResumeTraining());
            moving = true;
            autoPause.OrchestratedUpdate();
            Assert.True(controller.TryPauseTraining());
            // The rider is moving, yet a manual pause is not undone by the auto-pause controller.
            autoPause.OrchestratedUpdate();
            Assert.Equal(TrainingState.Paused, controller.RouteTraining.State);
        }
    }
}
