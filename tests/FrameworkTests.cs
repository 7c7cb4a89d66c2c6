using System.Collections.Generic;
using Gravity.IxvoVia;
using Lidgren.Network;
using Xunit;

namespace IxvoVia.Tests
{
    public class FrameworkTests
    {
        class Step : State<List<string>>
        {
            readonly string name;
            public Step(string name, List<string> log, HierarchicalStateMachine hsm) : base(log, hsm) { this.name = name; }
            public override string Name { get { return name; } }
            public override void OnEnter() { owner.Add("enter " + name); }
            public override void OnExit() { owner.Add("exit " + name); }
        }

        class Group : CompositeState<List<string>>
        {
            readonly string name;
            public Group(string name, List<string> log, HierarchicalStateMachine hsm, params Step[] children) : base(log, hsm)
            {
                this.name = name;
                // The first child is the group's start state, so entering Run enters Walk.
                Init(new List<IState>(children), children[0].Name);
            }
            public override string Name { get { return name; } }
            public override void OnEnter() { owner.Add("enter " + name); }
            public override void OnExit() { owner.Add("exit " + name); }
        }

        [Fact]
        public void StateChangesExitUpAndEnterDownThroughCompositeStates()
        {
            var log = new List<string>();
            var hsm = new HierarchicalStateMachine(false, null);
            var run = new Group("Run", log, hsm, new Step("Walk", log, hsm), new Step("Jump", log, hsm));
            hsm.Init(new List<IState> { new Step("Idle", log, hsm), run }, "Idle");
            // Init already entered Idle and logged it, so the log is cleared to hold only the
            // changes.
            log.Clear();

            hsm.ChangeState("Run");
            Assert.Equal(new[] { "exit Idle", "enter Run", "enter Walk" }, log);
            log.Clear();
            // A change between siblings exits and enters only those two; Run stays entered.
            hsm.ChangeState("Jump");
            Assert.Equal(new[] { "exit Walk", "enter Jump" }, log);
            Assert.True(hsm.In("Run"));
            log.Clear();
            hsm.ChangeState("Idle");
            // The child is exited before its composite.
            Assert.Equal(new[] { "exit Jump", "exit Run", "enter Idle" }, log);
            // An unknown name leaves the current state as it was.
            hsm.ChangeState("NoSuchState");
            Assert.Equal("Idle", hsm.CurrentStateName);
        }

        [Fact]
        public void AMessageWritesOnlyWhatChangedAndAnotherInstanceReadsItBack()
        {
            var sent = new PlayerHeartMessage { Amount = 5, Capacity = 10 };
            var received = new PlayerHeartMessage();
            var buffer = new NetBuffer();
            sent.Serialize(buffer);
            // The first write of a message holds every field.
            received.Deserialize(buffer);
            Assert.Equal(5, received.Amount);
            Assert.Equal(10, received.Capacity);

            // Only Capacity changed since the last write, so only it is written.
            sent.Capacity = 12;
            received.Amount = 7;
            buffer = new NetBuffer();
            sent.Serialize(buffer);
            // The second buffer holds just the changed field, 5 bytes in all.
            Assert.Equal(5, buffer.LengthBytes);
            received.Deserialize(buffer);
            Assert.Equal(12, received.Capacity);
            // Amount was not written, so the 7 set on the receiver stays.
            Assert.Equal(7, received.Amount);
        }
    }
}
