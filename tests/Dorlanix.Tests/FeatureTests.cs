using System;
using System.Linq;
using System.Reflection;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class FeatureTests
    {
        private readonly ClientSession client;
        private ReturnCode? invocationResult;

        public FeatureTests(ClientSession client)
        {
            this.client = client;
            client.LogIn();
        }

        /// <summary>
        /// The station's enhanced call forwarding button opens its window on the forwards the
        /// engine reports; a forward set there and applied is invoked, the window shows it on and
        /// closes, and the engine keeps it.
        /// </summary>
        [Fact]
        public void AForwardAppliedInTheEnhancedCallForwardingWindowIsShownOnAndKept()
        {
            Configuration.Instance.StationFeatures = "call-pickup,enhanced-call-forwarding";
            try
            {
                client.Engine.RequestFeatureButtonData();
                ASTFeatureList list = client.Expect<ASTFeaturesListResponse>().list;
                Assert.Equal("full", list.state);
                ASTFeature forwarding = list.feature.Single(f => f.fnu == "enhanced-call-forwarding");
                Assert.Equal(2, forwarding.location);

                // The window's view model, as the button opens it: the feature invoked, and the
                // window given the button's data.
                Type type = typeof(App).Assembly.GetType("dorlanix.ViewModel.WindowEnhancedCallForwardViewModel");
                object window = type.GetMethod("GetInstance").Invoke(null, null);
                EventInfo invocation = type.GetEvent("InvocationEvent");
                Delegate onInvocation = Delegate.CreateDelegate(invocation.EventHandlerType, this, "OnInvocation");
                invocation.AddEventHandler(window, onInvocation);
                try
                {
                    client.Engine.RequestFeatureInvocation(forwarding);
                    type.GetMethod("UpdateFeatureData").Invoke(null, new object[] { forwarding, true });
                    Assert.Equal(ReturnCode.SUCCESS, client.Expect<ASTFeatureInvocationResponse>().statusCode);
                    type.GetMethod("UpdateFeatureData").Invoke(null, new object[] { client.Expect<FeatureDataEvent>().feature, false });

                    type.GetProperty("CFAllExternalDest").SetValue(window, "5550199");
                    type.GetProperty("CFAllExternalAction").SetValue(window, true);
                    ((System.Windows.Input.ICommand)type.GetProperty("ApplyCommand").GetValue(window)).Execute(null);

                    // The engine's answers reach the window as the launch pad and the button hand
                    // them on, until the window is told the invocation is over.
                    while (invocationResult == null)
                    {
                        object message = ClientSession.Next(client.Messages);
                        if (message is FeatureDataEvent)
                        {
                            type.GetMethod("UpdateFeatureData").Invoke(null, new object[] { ((FeatureDataEvent)message).feature, false });
                        }
                        else
                        {
                            type.GetMethod("OnMessageReceived").Invoke(null, new[] { message });
                        }
                    }

                    Assert.Equal(ReturnCode.SUCCESS, invocationResult);
                    Assert.Equal("5550199", type.GetProperty("CFAllExternalDest").GetValue(window));
                    Assert.Equal(true, type.GetProperty("CFAllExternalAction").GetValue(window));
                    Assert.Equal(false, type.GetProperty("CFBusyExternalAction").GetValue(window));
                }
                finally
                {
                    invocation.RemoveEventHandler(window, onInvocation);
                }

                client.Engine.RequestFeatureButtonData();
                forwarding = client.Expect<ASTFeaturesListResponse>().list.feature.Single(f => f.fnu == "enhanced-call-forwarding");
                Assert.Equal("on", forwarding.state);
                Assert.Equal("5550199", forwarding.attributeList.Single(a => a.name == "galdevia-cm-cfall-external-dest").value);
            }
            finally
            {
                Configuration.Instance.StationFeatures = string.Empty;
            }
        }

        /// <summary>
        /// A call to the team member the team button watches rings there; the team pickup
        /// window lists it, and the call chosen there is picked up here, joined to the call that
        /// rang, and the window closes. Ending the picked-up call ends the caller's too.
        /// </summary>
        [Fact]
        public void ACallRingingAtATeamMemberIsPickedUpFromTheTeamPickupWindow()
        {
            Configuration.Instance.StationFeatures = "team=3002";
            try
            {
                client.Engine.RequestFeatureButtonData();
                client.Expect<ASTFeaturesListResponse>();
                client.Engine.CreateAudioSession("3002", new CreateSessionParameters());
                int caller = client.Expect<SessionCreatedEvent>().connectionId;
                ASTFeature team = client.Expect<FeatureDataEvent>().feature;
                Assert.Equal(RingingState.TYPE.SLOW, team.ringState);

                // The window's view model, as the team button opens it on the ringing button's data.
                Type type = typeof(App).Assembly.GetType("dorlanix.ViewModel.WindowTeamPickupViewModel");
                object window = type.GetMethod("GetInstance").Invoke(null, null);
                EventInfo invocation = type.GetEvent("InvocationEvent");
                Delegate onInvocation = Delegate.CreateDelegate(invocation.EventHandlerType, this, "OnInvocation");
                invocation.AddEventHandler(window, onInvocation);
                try
                {
                    type.GetMethod("UpdateFeatureData").Invoke(null, new object[] { team, true });
                    object line = ((System.Collections.IEnumerable)type.GetProperty("CallInfoList").GetValue(window)).Cast<object>().Single();
                    string callId = (string)line.GetType().GetProperty("CallId").GetValue(line);
                    Assert.Equal(caller.ToString(), callId);

                    ((System.Windows.Input.ICommand)type.GetProperty("CallSelectCommand").GetValue(window)).Execute(callId);
                    type.GetMethod("OnMessageReceived").Invoke(null, new object[] { client.Expect<FeatureActionResponse>() });
                    Assert.Equal(ReturnCode.SUCCESS, invocationResult);
                }
                finally
                {
                    invocation.RemoveEventHandler(window, onInvocation);
                }

                SessionCreatedEvent picked = client.Expect<SessionCreatedEvent>();
                Assert.Equal("call-pickup", picked.propertyList.Single().name);
                Assert.Equal(picked.connectionId, client.Expect<EstablishedEvent>().connectionId);
                Assert.Equal(caller, client.Expect<EstablishedEvent>().connectionId);
                Assert.Equal(RingingState.TYPE.UNDEFINED, client.Expect<FeatureDataEvent>().feature.ringState);

                client.Engine.RequestEndSession(picked.connectionId);
                Assert.Equal(picked.connectionId, client.Expect<SessionEndedEvent>().connectionId);
                Assert.Equal(caller, client.Expect<SessionEndedEvent>().connectionId);
            }
            finally
            {
                Configuration.Instance.StationFeatures = string.Empty;
            }
        }

        private void OnInvocation(ReturnCode result, string reason)
        {
            invocationResult = result;
        }
    }
}
