/*
 * Runs a three-state machine whose states write enter, exit and update lines to a shared log. It
 * checks that a change exits the old state before entering the new one. Time in a state grows
 * through Update and resets on a change, and a weighted random change lands on Run.
 */
using System.Collections.Generic;
using JalriDor.Utils.FSM;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class StateMachineTests
    {
        public enum StepId { Idle, Walk, Run }

        class Step : IState<StepId, List<string>>
        {
            readonly StepId id;
            public Step(StepId id) { this.id = id; }
            public void Enter(List<string> log) => log.Add("enter " + id);
            public void Exit(List<string> log) => log.Add("exit " + id);
            public void Update(List<string> log) => log.Add("update " + id);
            public StepId GetStateId() => id;
        }

        class Machine : StateMachine<StepId, List<string>>
        {
            public Machine(List<string> log)
            {
                // The log passed to Initialize is the one handed to each state's Enter, Exit and
                // Update.
                Initialize(log);
                RegisterState(new Step(StepId.Idle));
                RegisterState(new Step(StepId.Walk), 0);
                // Walk is registered with 0 and Run with 5, and from Walk the test expects the
                // random change to pick Run.
                RegisterState(new Step(StepId.Run), 5);
            }
        }

        [Fact]
        public void ChangesStateWithExitBeforeEnter()
        {
            UnityEngine.Host.Reset();
            var log = new List<string>();
            var machine = new Machine(log);
            var entered = new List<StepId>();
            machine.onEnterState += id => entered.Add(id);
            machine.ChangeState(StepId.Idle);
            // Clearing after the first entry leaves only the Idle-to-Walk change in the log.
            log.Clear();

            machine.ChangeState(StepId.Walk);
            machine.Update(0.5f);
            Assert.Equal(new[] { "exit Idle", "enter Walk", "update Walk" }, log);
            Assert.Equal(0.5f, machine.GetCurrentStateDuration());

            machine.ChangeStateByRandom();
            Assert.Equal(StepId.Run, machine.GetCurrentStateId());
            Assert.Equal(new[] { StepId.Idle, StepId.Walk, StepId.Run }, entered);
            Assert.Equal(0f, machine.GetCurrentStateDuration());
        }
    }
}
