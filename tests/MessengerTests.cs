/*
 * Checks that Messenger holds sent messages until the next frame and then delivers each only to
 * listeners of its channel, calling the handler that matches the message. Handlers that take a
 * parameter receive the message itself, and IEnumerator handlers run as coroutines that resume on
 * later frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MessengerTests
{
	public class Listener : MonoBehaviour
	{
		public List<string> heard = new List<string>();
		public void _BoostEnd() { heard.Add("end"); }
		public void _ChainDeploy(MessageChainDeploy msg) { heard.Add("deploy " + msg.towChain.name); }
		public IEnumerator _GameStart() { heard.Add("start"); yield return null; heard.Add("start, a frame later"); }
	}

	[Fact]
	public void MessagesReachTheHandlersOfTheirChannelsListenersOnly()
	{
		Play.Level("Game");
		var listener = new GameObject("Listener").AddComponent<Listener>();
		Messenger.instance.Listen("boost", listener);
		Messenger.instance.Listen("chain", listener);
		new MessageBoostEnd();
		new MessageChainDeploy(Play.Car.GetComponent<TowChain>());
		new MessageGameStart();
		Assert.Empty(listener.heard);
		Engine.Frame();
		Assert.Equal(new[] { "end", "deploy Jeep(Clone)" }, listener.heard);
		Messenger.instance.Listen("gameloop", listener);
		// The first GameStart went out before the listener joined "gameloop", so only this second
		// one reaches it.
		new MessageGameStart();
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(new[] { "end", "deploy Jeep(Clone)", "start", "start, a frame later" }, listener.heard);
	}
}
